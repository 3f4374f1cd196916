using System;

namespace com.game.module.test
{
    /// <summary>A module's data; DataUpdate tells the listening views which part changed.</summary>
    public abstract class BaseMode<T> : Singleton<T> where T : new()
    {
        public event Action<object, int> dataUpdated;

        /// <summary>Whether the module has something to claim, shown as a red dot.</summary>
        public virtual bool ShowTips
        {
            get { return false; }
        }

        public void DataUpdate(int code)
        {
            if (dataUpdated != null)
            {
                dataUpdated(this, code);
            }
        }
    }

    /// <summary>A module's messages: NetListener registers its handlers when the control is created.</summary>
    public abstract class BaseControl<T> : Singleton<T> where T : new()
    {
        protected BaseControl()
        {
            NetListener();
        }

        protected abstract void NetListener();
    }
}
