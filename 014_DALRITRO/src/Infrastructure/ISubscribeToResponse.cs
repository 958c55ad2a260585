using System;

namespace DALRITRO.Infrastructure
{
    /// <summary>
    /// Framework for componentising the MVC Response processing.
    /// </summary>
    public interface ISubscribeToResponse<T>
    {
        /// <summary>
        /// Provides a post Render action option.
        /// </summary>
        /// <param name="onComplete"></param>
        void Subscribe(Action<T> onComplete);

        /// <summary>
        /// When marshalToDispatcher is true the callback is expected to run on the dispatcher
        /// thread rather than the thread that completed the response.
        /// </summary>
        void Subscribe(Action<T> onComplete, bool marshalToDispatcher);
    }
}
