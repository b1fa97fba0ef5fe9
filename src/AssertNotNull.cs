/*
 * Marks a field, at most once and inherited by subclasses, with an optional comment string that
 * code reading the attribute can show.
 */
using System;

/// <summary>
/// フィールドへの割り当てのアサート
/// </summary>
[AttributeUsage(AttributeTargets.Field, 
  AllowMultiple=false, Inherited=true)]
public class AssertNotNull : System.Attribute
{
  private string m_comment;

  public AssertNotNull(string comment = null)
  {
    m_comment = comment;
  }

  public string comment
  {
    get { return m_comment; }
  }
}
