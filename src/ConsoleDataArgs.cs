/*
 * Event arguments carrying one piece of console text and whether it should end with a new line;
 * the single-argument constructor sets NewLine to true.
 */
using System;

namespace RENBEMEX.OMS.Common
{
    public class ConsoleDataArgs : EventArgs
    {
        private bool m_NewLine;
        private string m_Data;
        public bool NewLine
        {
            get { return m_NewLine; }
            set { m_NewLine = value; }
        }
        public string Data
        {
            get { return m_Data; }
            set { m_Data = value; }
        }
        public ConsoleDataArgs(string data)
            : this(data, true)
        {
        }
        public ConsoleDataArgs(string data, bool newline)
        {
            this.Data = data;
            this.m_NewLine = newline;
        }
    }

}
