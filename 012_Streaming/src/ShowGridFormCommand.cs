namespace Streaming
{
    internal class ShowGridFormCommand : IExecutableCommand
    {
        private readonly GridForm form;

        public ShowGridFormCommand(GridForm form)
        {
            this.form = form;
        }

        public bool CanExecute()
        {
            return !form.IsDisposed;
        }

        /// <summary>
        /// Shows the form, or brings it to the front when it is already open.
        /// </summary>
        public void Execute()
        {
            if (form.Visible)
            {
                form.Activate();
            }
            else
            {
                form.Show();
            }
        }
    }
}
