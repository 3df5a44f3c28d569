/*
 * Tags a class with a short message code, once per class and not inherited; MessageCode stays -1
 * unless set where the attribute is applied.
 */
using System;
using System.Xml.Serialization;

namespace RENBEMEX.OMS.Common
{
  /// <summary>
  /// Message Code Attribute
  /// </summary>
  [AttributeUsage (AttributeTargets.Class,Inherited=false,AllowMultiple=false)]
  public class ParsableAttribute : Attribute
  {
    private short m_MessageCode = -1;

    public ParsableAttribute ()
    {
    }
    public short MessageCode
    {
      get {return m_MessageCode;}
      set {m_MessageCode=value;}
    }
  }
}
