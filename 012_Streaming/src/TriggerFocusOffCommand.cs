
/*
 * Wraps the model's FocusOff call as an executable command for one focusable model.
 */
namespace Streaming
{
    class TriggerFocusOffCommand : IExecutableCommand
    {
        private IFocusableModel model;
        public TriggerFocusOffCommand(IFocusableModel model)
        {
            this.model = model;
        }
        /// <summary>
        /// Always enabled, whatever the model's state.
        /// </summary>
        public bool CanExecute() { return true; }
        public void Execute() { model.FocusOff(); }
    }
}
