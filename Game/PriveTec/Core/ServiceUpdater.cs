/*
 * Keeps a list of IUpdatable items, and its Update method calls Update on each one in the order
 * they were added.
 */
using System.Collections.Generic;
using PriveTec;

namespace PriveTec.Core
{
    public class ServiceUpdater : Singleton<ServiceUpdater>
    {
        /// <summary>
        /// Duplicates are allowed: an item added twice is ticked twice per Update, and Remove takes
        /// away only its first occurrence.
        /// </summary>
        private List<IUpdatable> updatables  = new List<IUpdatable> ();

        public void Add (IUpdatable updatable)
        {
            updatables.Add ( updatable );
        }

        public void Remove (IUpdatable updatable)
        {
            updatables.Remove ( updatable );
        }

        void Update ()
        {
            // Count is re-read on each step, so items added during a pass are ticked in that same
            // pass.
            for (int i = 0; i < updatables.Count ; ++i ) {
                updatables[i].Update ();
            }
        }
    }
}
