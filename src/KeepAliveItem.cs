/*
 * Tracks whether one named item keeps reporting in. IAmAlive stamps the time and marks it alive.
 * Reading Expired marks it dead once that time is Interval seconds old, and OnDead raises Dead.
 */
using System;

namespace RENBEMEX.OMS.Common
{
    public class KeepAliveItem
    {
        public KeepAliveItemKey Key;
        public int Interval;
        public KeepAliveState State;
        /// <summary>
        /// Starts as DateTime.MinValue, so Expired is true until the first IAmAlive.
        /// </summary>
        private DateTime LastUpdateTime;
        public event EventHandler Dead;

        public KeepAliveItem(KeepAliveItemKey key, int interval)
        {
            this.Key = key;
            this.Interval = interval;
            this.State = KeepAliveState.Unitialized;
        }

        public bool Expired
        {
            get
            {
                lock (this)
                {
                    // With Interval 30 and the last report 31 seconds ago, 31 >= 30 marks the item
                    // dead. An Interval of zero or less is always expired.
                    if (DateTime.Now.Subtract(LastUpdateTime).TotalSeconds >= Interval)
                    {
                        State = KeepAliveState.Dead;
                        return true;
                    }
                }
                return false;
            }
        }

        public void StopTracking()
        {
            lock (this)
            {
                State = KeepAliveState.Unitialized;
            }
        }

        public void StartTracking()
        {
            lock (this)
            {
                State = KeepAliveState.Alive;
            }
        }

        internal void OnDead()
        {
            if (Dead != null)
            {
                try
                {
                    // Handlers get a DeadArgs with the key's Id, and an exception from one is
                    // published instead of reaching the caller.
                    Dead(this, new DeadArgs(this.Key.Id));
                }
                catch (Exception ex)
                {
                    ExceptionMgr.Publish(ex);
                }
            }
        }

        public void IAmAlive()
        {
            lock (this)
            {
                LastUpdateTime = DateTime.Now;
                State = KeepAliveState.Alive;
            }
        }
    }

    public class KeepAliveItemKey
    {
        public string Id;

        public KeepAliveItemKey(string name)
        {
            // Upper-casing makes "abc" and "ABC" equal keys; a null name throws here.
            this.Id = name.ToUpper();
        }

        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

        public override bool Equals(object o)
        {
            KeepAliveItemKey oKey = o as KeepAliveItemKey;

            return oKey != null && this.Id == oKey.Id;
        }
    }
}
