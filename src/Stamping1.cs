using System;

namespace RENBEMEX.OMS.Common
{
 /// This class generate the stamping numbers for every system
 public class Stamping1
 {
  // Generate the running counter in system
	 private int m_Counter;
	 private double m_StampNo;
	 private DateTime StampDate = DateTime.Now;
	 private object stamplock=new Object();

	 /// <summary>
	 /// The starting value is the date as yyyyMMdd followed by a seven-digit counter, so 5 March
	 /// 2024 with a zero counter gives 202403050000000, and each call to GetCounter adds one.
	 /// </summary>
	 public Stamping1(DateTime stampDate,int systemID)
	 {
		StampDate = stampDate;
  int date = Convert.ToInt32(StampDate.ToString("yyyyMMdd"));
		string start = date.ToString() + m_Counter.ToString("0000000");
		m_StampNo = Convert.ToInt64(start);
	 }
	 public double StampNo
	 {
		 set
		 {
			 // Zero and negative values are ignored, so the current sequence can only be replaced
			 // by a positive number.
			 if(value > 0)
				 m_StampNo =  value;
		 }
	 }
	 public double GetCounter()
	 {
		 double stamp;
   // The increment and the read happen under one lock, so two threads never receive the same
   // stamp.
   lock(stamplock)
   {
    // generate the stamp number
    m_StampNo++;
    stamp = m_StampNo;
   }
   return stamp;
	 }
 }
}
