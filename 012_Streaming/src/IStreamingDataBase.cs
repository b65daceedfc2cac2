/*
 * Storage contract with separate calls for saving info and saving data.
 */
namespace Streaming {
    interface IStreamingDataBase{
        void SaveInfo();
        void SaveData();
    }
}
