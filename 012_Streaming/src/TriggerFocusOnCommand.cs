
/*
 * Wraps the model's FocusOn call as an executable command for one focusable model.
 */
namespace Streaming
{
    class TriggerFocusOnCommand : IExecutableCommand
    {
        private IFocusableModel model;
        public TriggerFocusOnCommand(IFocusableModel model)
        {
            this.model = model;
        }
        /// <summary>
        /// Never disabled; the model's state is not checked.
        /// </summary>
        public bool CanExecute() { return true; }
        public void Execute() { model.FocusOn(); }
    }
}
