/*
 * Presenter contract with a single UpdateData call for refreshing displayed data.
 */
namespace Streaming {
    public interface IPresenter
    {
        void UpdateData();
    }
}
