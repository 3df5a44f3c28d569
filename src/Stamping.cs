/*
 * Generates increasing 15-digit stamp numbers held as doubles, built from a system ID, the whole
 * days since a fixed base day, and a running counter. Changing StampDate or StartCounter makes the
 * next GetCounter rebuild the number from its parts; otherwise each call adds one under a lock.
 * The static helpers build the counter-zero value for a date and choose between it and an existing
 * number by their leading digits.
 */
using System;
using System.Text;

namespace RENBEMEX.OMS.Common {
    public class Stamping {
        private Object stamplock = new object();
        private DateTime fromDateTime;
        private DateTime m_StampDate = DateTime.Now;
        private int m_StartCounter = 1;

        bool flagChangeCounter;
        private int m_SystemID;
        private double m_StampNo;

        public Stamping(DateTime stampDate, int systemID) {
            if (systemID >= 1 && systemID < 100)
                m_SystemID = systemID;
            else
                throw new OMSException("Invalid SystemID." +
                    "Please specify between 1 and 99 inclusive.");

            // Base day for the elapsed-day field; assigning StampDate next also flags the first
            // GetCounter to build the number.
            fromDateTime = new DateTime(2000, 1, 1);
            StampDate = stampDate;
        }

        public int SystemID {
            get {
                return m_SystemID;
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

        /// <summary>
        /// Layout is 2 digits of system ID, 5 of days and 8 of counter. Example: sysID 12, 8766
        /// days and number 1 give "12", "08766" and "00000001", parsed as 120876600000001. A double
        /// holds integers of this size exactly, so adding one stays exact.
        /// </summary>
        private static double Formatting(int sysID, int elaspedDays, int number) {
            StringBuilder strCounter = new StringBuilder();

            strCounter.Append(sysID.ToString("00"));//2
            strCounter.Append(elaspedDays.ToString("00000"));//5
            strCounter.Append(number.ToString("00000000"));//8

            //totally 15 digits
            double stampNo = Convert.ToDouble(strCounter.ToString());
            strCounter.Length = 0;

            return stampNo;
        }

        public double GetCounter() {
            lock (stamplock) {
                if (flagChangeCounter) {
                    flagChangeCounter = false;
                    TimeSpan span = m_StampDate.Subtract(fromDateTime);
                    // Partial days round up: 1.5 days after the base day gives 2, while exactly 1
                    // day after gives 1.
                    int elaspedDays = Convert.ToInt32(Math.Ceiling(span.TotalDays));

                    m_StampNo = Formatting(SystemID, elaspedDays, m_StartCounter);
                    return m_StampNo;
                }
                else {
                    m_StampNo = m_StampNo + 1;
                    return m_StampNo;
                }
            }
        }

        public static double GetOrderEvaluator(DateTime dateTime, int sysID) {
            if (sysID < 1 || sysID >= 100)
                throw new OMSException("Invalid SystemID." +
                    "Please specify between 1 and 99 inclusive.");

            DateTime fromDate = new DateTime(2000, 1, 1);
            DateTime toDate = dateTime;
            int number = 0;

            TimeSpan span = toDate.Subtract(fromDate);
            int elaspedDays = Convert.ToInt32(Math.Ceiling(span.TotalDays));

            double orderEvaluator = Formatting(sysID, elaspedDays, number);

            return orderEvaluator;
        }

        /// <summary>
        /// Compares only the first seven characters of each value's string form; with a two-digit
        /// sysID these are the system ID and day count, such as 1208766. Returns the counter-zero
        /// evaluator when its prefix is higher, otherwise the given orderNumber.
        /// </summary>
        public static double GetOrderNumberAfterCompare(DateTime dateTime, int sysID, double orderNumber) {
            try {
                double orderEvaluator = GetOrderEvaluator(dateTime, sysID);
                double ordEval = double.Parse(orderEvaluator.ToString().Substring(0, 7));
                double ordNo = double.Parse(orderNumber.ToString().Substring(0, 7));

                return ((ordEval > ordNo) ? orderEvaluator : orderNumber);
            }
            catch (Exception exc) {
                throw exc;
            }
        }
    }
}
