/*
 * Declares a disposable, completable task step and a step enumeration.
 */
using System;

namespace ZALRELIN.Device
{
    public enum TaskStep
    {
        Unknown
    }

    public interface IAsyncTaskStep : IDisposable
    {
        void Complete();
    }
}
