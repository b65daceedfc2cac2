/*
 * Presenter that, on each UpdateData call, copies the model's IsFocused flag into the view model.
 * It keeps no state beyond the two references.
 */
namespace Streaming
{
    class FocusPresenter : IPresenter
    {
        IFocusableModel model;
        IFocusableViewModel viewModel;

        public FocusPresenter(IFocusableModel model, IFocusableViewModel viewModel)
        {
            this.model = model;
            this.viewModel = viewModel;
        }

        #region IPresenter メンバ

        public void UpdateData()
        {
            bool isFocused = model.IsFocused;
            viewModel.UpdateFocused(isFocused);
        }

        #endregion
    }
}
