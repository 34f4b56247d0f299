/*
 * Declares the load and save contracts for synchronized data, along with enumerations for sync
 * state and per-item change kinds. The read and write sides are separate interfaces, and
 * IMobileSync joins them. List sync adds a per-item completion callback to Save. The transaction
 * contract exposes a batch count and commits through an asynchronous task.
 */
namespace ZALRELIN.Device
{
    public enum SyncState
    {
        None,
        Loading,
        Loaded,
        Saving,
        Error
    }

    public enum SyncItemAction
    {
        /// <summary>
        /// The explicit values fix each action's number regardless of member order.
        /// </summary>
        None = 0,
        Add = 1,
        Delete = 2,
        Change = 3
    }

    public enum MobileSyncSupports
    {
        None
    }

    public enum MobileSyncMethods
    {
        None
    }

    public interface IMobileReadSync
    {
        SyncState SyncState { get; }
        IAsyncTask Load(SyncCompletedHandler completed, object userState);
        int SyncVersion { get; }
        MobileSyncSupports SyncSupports { get; }
    }

    public interface IMobileWriteSync
    {
        IAsyncTask Save(SyncCompletedHandler completed, object userState);
    }

    public interface IMobileSync : IMobileReadSync, IMobileWriteSync
    {
        MobileSyncMethods SupportSyncMethods { get; }
    }

    public interface IMobileListSync : IMobileSync
    {
        IAsyncTask Save(
            SyncCompletedHandler allCompleted,
            SyncItemCompletedHandler itemCompleted,
            object userState
        );
    }

    public interface IMobileItemSync
    {
        IAsyncTask Save(
            SyncItemCompletedHandler completed,
            object userState
        );
    }

    public interface IMobileTransaction
    {
        bool BeginTransaction();
        void Rollback();

        IAsyncTask Commit(SyncCompletedHandler completed, object userState);

        int BatchCount { get; }
    }
}
