/*
 * Event data holding the Id of a KeepAliveItem that went dead; the name can be changed later.
 */
using System;

namespace RENBEMEX.OMS.Common
{
    public class DeadArgs : System.EventArgs
    {
        private string m_Name;

        public string Name
        {
            get
            {
                return this.m_Name;
            }
            set
            {
                this.m_Name = value;
            }

        }
        public DeadArgs(string name)
        {
            this.m_Name = name;
        }
    }
}
