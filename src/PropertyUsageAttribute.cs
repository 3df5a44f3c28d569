/*
 * Metadata attached to properties: display text, a position, a sort technique, a parent type and
 * flags for ignoring, hiding and nesting. FetchTextToDisplay falls back to the property's own
 * name, CompareTo orders attributes by Position, and equality and hashing look only at
 * IgnoreStatus.
 */
using System;
using System.Reflection;
namespace RENBEMEX.OMS.Common
{
 /// <summary>
 /// Summary description for PropertyUsageAttribute.
 /// </summary>
 [AttributeUsage(AttributeTargets.Property, Inherited = false)]
 public class PropertyUsageAttribute : Attribute, IComparable
 {
  public int SortTechnique
  {
   get {return m_SortTechnique;}
   set {m_SortTechnique = value;}
  }
  /// <summary>
  /// -1 marks a position or sort technique that was never set, so unset attributes sort before any
  /// with Position 0 or more.
  /// </summary>
  private int m_Position		= -1;
  private string m_DisplayText;
  private int m_SortTechnique = -1;
  private bool m_IgnoreStatus;
  private bool m_IsNested;
  private Type m_ParentType;
  private bool m_Hidden;

  public string DisplayText
  {
   get {return m_DisplayText;}
   set {m_DisplayText = value;}
  }
  public int Position
  {
   get {return m_Position;}
   set {m_Position = value;}
  }
  public bool IgnoreStatus
  {
   get{return m_IgnoreStatus;}
   set {m_IgnoreStatus = value;}
  }

  public bool Hidden
  {
   get {return m_Hidden;}
   set {m_Hidden = value;}
  }

  public bool IsNested
  {
   get {return m_IsNested;}
   set {m_IsNested = value;}
  }

  public Type ParentType
  {
   get {return m_ParentType;}
   set {m_ParentType = value;}
  }

  public PropertyUsageAttribute()
  {
  }
  public PropertyUsageAttribute(string displayText)
  {
   DisplayText	= displayText;
  }

  public PropertyUsageAttribute(bool ignoreStatus)
  {
   IgnoreStatus	=	ignoreStatus;
  }

  public PropertyUsageAttribute(bool ignoreStatus, bool hide)
  {
   IgnoreStatus	=	ignoreStatus;
   m_Hidden		= hide;
  }

  public PropertyUsageAttribute(bool ignoreStatus, string displayText)
  {
   IgnoreStatus = ignoreStatus;
   DisplayText  = displayText;
  }

  /// <summary>
  /// Returns DisplayText when it is non-null, even if empty, otherwise member.Name.
  /// </summary>
  public string FetchTextToDisplay(PropertyInfo member)
  {
   if ( DisplayText != null)
    return (DisplayText);

   return (member.Name);
  }

  #region IComparable Members

  /// <summary>
  /// Orders by Position, e.g. 2 before 5; any argument that is not a PropertyUsageAttribute,
  /// including null, returns -1, so this instance sorts first.
  /// </summary>
  public int CompareTo(object obj)
  {
   if(obj is PropertyUsageAttribute)
   {
    PropertyUsageAttribute obj2Compare = obj as PropertyUsageAttribute;

    if ( this.Position == obj2Compare.Position)
     return 0;
    else if ( this.Position < obj2Compare.Position)
     return -1;
    else
     return 1;
   }
   else return -1;
  }

  /// <summary>
  /// Attributes with the same IgnoreStatus are equal even when Position or DisplayText differ, so
  /// Equals can be true while CompareTo is not 0.
  /// </summary>
  public override bool Equals(object obj)
  {
   PropertyUsageAttribute other = obj as PropertyUsageAttribute;
   if(other != null && other.IgnoreStatus == this.IgnoreStatus)
    return true;
   else 
    return false;
  }

  public override int GetHashCode()
  {
   return this.IgnoreStatus.GetHashCode();
  }

  #endregion
 }

}
