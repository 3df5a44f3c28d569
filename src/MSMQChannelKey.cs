/*
 * Wraps a channel path string as a TheKey and returns it from Path and ToString.
 */
namespace RENBEMEX.OMS.Common
{
    public class MSMQChannelKey : TheKey
    {
        private string m_MSMQChannelKey;

        public MSMQChannelKey(string sKey)
        {
            m_MSMQChannelKey = sKey;
        }

        public string Path
        {
            get
            {
                return m_MSMQChannelKey;
            }
        }

        /// <summary>
        /// The ID is the string's hash code, so equal paths give equal IDs, and different paths can
        /// still collide.
        /// </summary>
        public override object GetUniqueID()
        {
            return m_MSMQChannelKey.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{0}", m_MSMQChannelKey);
        }
    }
}
