/*
 * Runs a given action on a newly created, already started thread at normal priority and returns
 * that thread.
 */
using System.Threading;

namespace BrataRen.Framework.Threading
{
    public class ThreadUtils
    {
        private static ParameterizedThreadStart pr;

        public static Thread runOnThread(System.Action i_action)
        {
            Thread thread = new Thread(delegate(object action)
                {
                    ((System.Action)action)();
                })
                { Priority = ThreadPriority.Normal };

            // The action travels as the start argument and is cast back inside the delegate.
            thread.Start(i_action);

            return thread;
        }
    }
}
