/*
 * Wraps one setting kept in Unity PlayerPrefs under a key and typed as int, string, float, bool or
 * DateTime; the constructor throws NotSupportedException for any other T. Reads go through Value,
 * which falls back to the default and writes it back when the key is absent. Writes convert per
 * type, storing bool as int 1 or 0 and DateTime as the decimal string of its ToBinary long. A
 * single callback set by BindTo runs after writes through Value, after the Raw setters and after
 * Delete, so a bound object follows the stored value.
 */
using System;
using System.Globalization;

using UnityEngine;

namespace Belrador.System
{
  /// <summary>
  /// 設定値管理クラス。 
  /// プリセット変数として扱うとスコープが広がって行くので、
  /// 具体的な値はレンジ毎の専用クラスにまとめる。
  /// </summary>
  public class AppConfig<T> where T : IConvertible
  {
    #region Private fields
    string m_key;
    T m_defaultValue;
    string m_name;
    Predicate<T> m_assertFunc;
    /// <summary>
    /// Holds one callback; BindTo replaces any earlier one, and it stays null until BindTo runs.
    /// </summary>
    Action<T> m_bindingFunc;
    #endregion

    #region Public methods

    /// <param name="key">保存用キー</param>
    /// <param name="name">内容を表す名前</param>
    public AppConfig(string key, T defaultValue, 
      string name = "", Predicate<T> assertFunc = null) {
      m_key = key;
      m_defaultValue = defaultValue;
      m_name = name;
      m_assertFunc = assertFunc;
      // The type check runs after the fields are stored, so an unsupported T fails at construction
      // rather than on first access.
      if (!typeof(T).Equals(typeof(int)) && 
        !typeof(T).Equals(typeof(string)) &&
        !typeof(T).Equals(typeof(float)) &&
        !typeof(T).Equals(typeof(bool)) &&
        !typeof(T).Equals(typeof(DateTime))) {
        throw new NotSupportedException(
          "specified type of T (" + typeof(T) + ") is not supported.");
      }
    }

    #endregion Public methods

    #region Public properties

    public string Key { get { return m_key; } }
    public string Name { get { return m_name; } }

    /// <summary>
    /// 生の型を取得する
    /// </summary>
    public string RawType
    {
      get
      {
        if (typeof(T) == typeof(int)) {
          return "int";
        }
        if (typeof(T) == typeof(string)) {
          return "string";
        }
        if (typeof(T) == typeof(float)) {
          return "float";
        }
        // Reports the kind as stored: bool is saved with SetInt, so it reports "int", and DateTime
        // is saved as text, so it reports "string".
        if (typeof(T) == typeof(bool)) {
          return "int";
        }
        if (typeof(T) == typeof(DateTime)) {
          return "string";
        }
        return "(unknown)";
      }
    }

    public Type ValueType { get { return typeof(T); } }

    /// <summary>
    /// 値
    /// </summary>
    public T Value
    {
      get
      {
        object value = default(T);
        if (typeof(T).Equals(typeof(string))) {
          value = PlayerPrefs.GetString(m_key, m_defaultValue.ToString());
        } else if (typeof(T).Equals(typeof(int))) {
          value = PlayerPrefs.GetInt(m_key, m_defaultValue.ToInt32(
            CultureInfo.CurrentCulture));
        } else if (typeof(T).Equals(typeof(float))) {
          value = PlayerPrefs.GetFloat(m_key, m_defaultValue.ToSingle(
            CultureInfo.CurrentCulture));
        } else if (typeof(T).Equals(typeof(bool))) {
          int defValue = m_defaultValue.ToBoolean(CultureInfo.CurrentCulture) ? 1 : 0;
          value = PlayerPrefs.GetInt(m_key, defValue) == 1;
        } else if (typeof(T).Equals(typeof(DateTime))) {
          // For DateTime the constructor default is not consulted. An absent key reads as "0",
          // which FromBinary turns into tick 0, equal to DateTime.MinValue, and text that is not a
          // number also yields MinValue.
          string strValue = PlayerPrefs.GetString(m_key, "0");
          try {
            value = DateTime.FromBinary(long.Parse(strValue));
          } catch (FormatException) {
            value = DateTime.MinValue;
          } catch (ArgumentOutOfRangeException) {
            value = DateTime.MinValue;
          }
        }
        // value already holds the boxed result of the matching branch, so ChangeType returns it as
        // T.
        T retval = (T) Convert.ChangeType(value, typeof(T));

        // The first read of a missing key stores the default, so later raw reads see it. This
        // write goes through the setter and so also fires the bound callback.
        if (!PlayerPrefs.HasKey(m_key)) {
          Value = retval;
        }

        return retval;
      }

      set
      {
        // A null value, which can only occur for string, stores nothing and skips the callback.
        if (value == null) {
          return;
        }

        if (value.GetType().Equals(typeof(string))) {
          string v = value.ToString();
          if (m_assertFunc != null) {
          }
          PlayerPrefs.SetString(m_key, v);

        } else if (value.GetType().Equals(typeof(int))) {
          int v = value.ToInt32(CultureInfo.CurrentCulture);
          if (m_assertFunc != null) {
          }
          PlayerPrefs.SetInt(m_key, v);

        } else if (value.GetType().Equals(typeof(float))) {
          float v = value.ToSingle(CultureInfo.CurrentCulture);

          if (m_assertFunc != null) {
          }
          PlayerPrefs.SetFloat(m_key, v);

        } else if (value.GetType().Equals(typeof(bool))) {
          bool v = value.ToBoolean(CultureInfo.CurrentCulture);
          if (m_assertFunc != null) {
          }
          PlayerPrefs.SetInt(m_key, v ? 1 : 0);

        } else if (value.GetType().Equals(typeof(DateTime))) {
          DateTime v = value.ToDateTime(CultureInfo.CurrentCulture);
          if (m_assertFunc != null) {
          }
          long longValue = v.ToBinary();
          PlayerPrefs.SetString(m_key, longValue.ToString());
        }
        // and call callbacks
        if (m_bindingFunc != null) {
          m_bindingFunc(value);
        }
      }
    }

    /// <summary>
    /// Runs the new callback at once with the current value. If the key is still missing, that read
    /// stores the default, and the callback then fires twice.
    /// </summary>
    public void BindTo(Action<T> binding) {
      m_bindingFunc = binding;
      m_bindingFunc(Value);
    }

    public void BindTo<TTarget>(TTarget targetObj, 
      Action<TTarget, T> binding) {
      m_bindingFunc = (T value) => {
        binding(targetObj, value);
      };
      m_bindingFunc(Value);
    }
    /// <summary>
    /// With a callback bound, the follow-up read finds no key and writes the default back, so the
    /// key exists again afterwards.
    /// </summary>
    public void Delete() {
      PlayerPrefs.DeleteKey(m_key);
      if (m_bindingFunc != null) {
        m_bindingFunc(Value);
      }
    }

    #endregion // Public properties

    /// <summary>
    /// 整数としての生の状態の値
    /// </summary>
    public int RawInt
    {
      get
      {
        // Unity's GetInt without a default returns 0 for a missing key, and no conversion to T
        // happens here.
        return PlayerPrefs.GetInt(m_key);
      }
      set
      {
        // The write bypasses T's conversion; the callback then receives Value read back through
        // the typed path.
        PlayerPrefs.SetInt(m_key, value);
        if (m_bindingFunc != null) {
          m_bindingFunc(Value);
        }
      }
    }
    /// <summary>
    /// 文字列としての生の状態の値
    /// </summary>
    public string RawString
    {
      get
      {
        return PlayerPrefs.GetString(m_key);
      }
      set
      {
        PlayerPrefs.SetString(m_key, value);
        if (m_bindingFunc != null) {
          m_bindingFunc(Value);
        }
      }
    }
    /// <summary>
    /// 少数としての生の状態の値
    /// </summary>
    public float RawFloat
    {
      get
      {
        return PlayerPrefs.GetFloat(m_key);
      }
      set
      {
        PlayerPrefs.SetFloat(m_key, value);
        if (m_bindingFunc != null) {
          m_bindingFunc(Value);
        }
      }
    }

    /// <summary>
    /// 値への暗黙の変換
    /// </summary>
    public static implicit operator T(AppConfig<T> source) {
      // Each conversion reads PlayerPrefs anew, with the same write-back when the key is missing.
      return source.Value;
    }
  }
} // namespace Belrador.System
