/*
 * Generates increasing 15-digit stamp numbers held as doubles, laid out as settlement number,
 * whole days since a fixed base day, system ID and a running counter. A change to StampDate,
 * StartCounter or SettlementNo sets a flag, so the next GetCounter rebuilds the number from its
 * parts. Between changes, each call adds one to the last value under a lock. GetOrderEvaluator
 * builds the same layout with a zero counter for a given date.
 */
using System;
using System.Text;

namespace RENBEMEX.OMS.Common {
    public class Stamping2 {
        private Object stamplock = new object();
        private DateTime fromDateTime;

        bool flagChangeCounter;
        private int m_SystemID;
        private double m_StampNo;

        /// <summary>
        /// Defaults to 1 for the two-argument constructor. It is the leading digit and at least 1,
        /// so the parsed number keeps all 15 digits.
        /// </summary>
        private int m_SettlementNo = 1;
        private DateTime m_StampDate = DateTime.Now;
        private int m_StartCounter = 1;

        public Stamping2(DateTime stampDate, int systemID) {
            // System ID 0 is accepted because the system ID is not the leading digit in this
            // layout.
            if (systemID >= 0 && systemID < 100)
                m_SystemID = systemID;
            else
                throw new OMSException("Invalid SystemID." +
                     "Please specify between 0 and 99 inclusive.");

            fromDateTime = new DateTime(2000, 1, 1);
            StampDate = stampDate;
        }

        /// <summary>
        /// Sets m_StampDate and the flag directly, with the same effect as the StampDate setter.
        /// </summary>
        public Stamping2(DateTime stampDate, int settlementNo, int systemID) {
            if (systemID >= 0 && systemID < 100)
                m_SystemID = systemID;
            else
                throw new OMSException("Invalid SystemID." +
                    "Please specify between 0 and 99 inclusive.");
            // Accepted settlement numbers are 1 to 9, so the field stays one digit.
            if (settlementNo >= 1 && settlementNo < 10)
                m_SettlementNo = settlementNo;
            else
                throw new OMSException("Invalid Settlement Number." +
                    "Please specify between 0 and 9 inclusive.");

            fromDateTime = new DateTime(2000, 1, 1);
            m_StampDate = stampDate;
            flagChangeCounter = true;
        }

        public int SystemID {
            get {
                return m_SystemID;
            }
        }

        //Settlement Number should be in the Range 1..9
        public int SettlementNo {
            get {
                return m_SettlementNo;
            }
            set {
                if (value >= 1 && value < 10) {
                    m_SettlementNo = value;
                    flagChangeCounter = true;
                }
                else
                    throw new OMSException("Invalid Settlement Number." +
                       "Please specify between 0 and 9 inclusive.");
            }
        }

        public DateTime StampDate {
            get {
                return m_StampDate;
            }
            set {
                m_StampDate = value;
                flagChangeCounter = true;
            }
        }

        public int StartCounter {
            get {
                return m_StartCounter;
            }
            set {
                m_StartCounter = value;
                flagChangeCounter = true;
            }
        }

        public double StampNo {
            get {
                return m_StampNo;
            }
            // Setting StampNo clears the rebuild flag, so the next GetCounter returns this value
            // plus one.
            set {
                flagChangeCounter = false;
                m_StampNo = value;
            }
        }

        public double GetCounter() {
            lock (stamplock) {
                if (flagChangeCounter) {
                    flagChangeCounter = false;
                    // Partial days round up: 1.5 days after the base day gives 2, while exactly 1
                    // day after gives 1.
                    TimeSpan span = m_StampDate.Subtract(fromDateTime);
                    int elaspedDays
                        = Convert.ToInt32(Math.Ceiling(span.TotalDays));

                    // Example: settlement 1, 8766 days, system ID 5 and counter 1 give "1",
                    // "08766", "05" and "0000001", which parse as 108766050000001; later calls
                    // return 108766050000002 and so on.
                    StringBuilder strCounter = new StringBuilder();
                    strCounter.Append(m_SettlementNo.ToString("0"));//1
                    strCounter.Append(elaspedDays.ToString("00000"));//5
                    strCounter.Append(SystemID.ToString("00"));//2
                    strCounter.Append(m_StartCounter.ToString("0000000"));//7

                    //totally 15 digits
                    m_StampNo = Convert.ToDouble(strCounter.ToString());

                    return m_StampNo;
                }
                else {
                    m_StampNo = m_StampNo + 1;
                    return m_StampNo;
                }
            }
        }

        /// <summary>
        /// Only sysID is range-checked; settlementNo is formatted with "0" as given.
        /// </summary>
        public static double GetOrderEvaluator(DateTime dateTime,
            int settlementNo, int sysID) {
            if (sysID < 0 || sysID >= 100)
                throw new OMSException("Invalid SystemID." +
                    "Please specify between 0 and 99 inclusive.");

            DateTime fromDate = new DateTime(2000, 1, 1);
            DateTime toDate = dateTime;
            int number = 0;

            TimeSpan span = toDate.Subtract(fromDate);
            int elaspedDays = Convert.ToInt32(Math.Ceiling(span.TotalDays));

            StringBuilder strCounter = new StringBuilder();
            strCounter.Append(settlementNo.ToString("0"));//1
            strCounter.Append(elaspedDays.ToString("00000"));//5
            strCounter.Append(sysID.ToString("00"));//2
            strCounter.Append(number.ToString("0000000"));//7

            //totally 15 digits
            double orderEvaluator = Convert.ToDouble(strCounter.ToString());

            return orderEvaluator;
        }
    }
}
