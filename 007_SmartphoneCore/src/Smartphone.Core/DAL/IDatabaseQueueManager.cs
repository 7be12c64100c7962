using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smartphone.Core.DAL
{
    /// <summary>
    /// This queue manager intercepts a step and executes it on a blocking thread.
    /// </summary>
    public interface IDatabaseQueueManager
    {
        /// <summary>
        /// Queue the statement, we use this so we are running on a thread we can block.
        /// </summary>
        /// <typeparam name="T">The return type of the operation</typeparam>
        /// <param name="func">The function to operate on.</param>
        /// <returns>Task</returns>
        Task<T> QueueOperation<T>(Func<T> func);
    }
}
