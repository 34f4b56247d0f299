/*
 * Adapts the framework's CancelEventArgs to ICancelEventArgs, whose explicit Cancel property reads
 * and writes the inherited Cancel.
 */
using System.ComponentModel;

namespace ZALRELIN.Device
{
    public interface ICancelEventArgs
    {
        bool Cancel { get; set; }
    }

    public class CancelableEventArgs : CancelEventArgs, ICancelEventArgs
    {
        public CancelableEventArgs()
            : base()
        { }

        #region ICancelEventArgs Members

        bool ICancelEventArgs.Cancel
        {
            get { return Cancel; }
            set { Cancel = value; }
        }

        #endregion
    }
}
