using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;

namespace Common
{
    /// <summary>
    /// Marks a property that IniAttribute saves and loads itself, as one key named after the
    /// property: strings, numbers, bool, enums (by name), Color, Font and other types with a
    /// TypeConverter, and List&lt;&gt; / Dictionary&lt;,&gt; of those.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IniConventionalAttributes : Attribute
    {
    }

    /// <summary>
    /// Marks a property that the owner's callback saves and loads (nested objects, lists of
    /// objects), usually into sections of its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IniSpecialAttributes : Attribute
    {
    }

    /// <summary>
    /// Marks a property that is not kept in the settings file. Unmarked properties are not kept
    /// either; this one only says so.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IniNotProcessedAttributes : Attribute
    {
    }

    /// <summary>
    /// Saves and loads the marked properties of settings objects in INI files. Saving is staged
    /// through ComSaveIni (the caller ends with ComSaveIni.SaveIni); loading reads the file that
    /// LoadAllConfigParams read last, or the file itself when that is another one.
    /// List items are joined with '|' and dictionary entries written as key=value; '%', '|' and
    /// '=' inside them are written as %25, %7C and %3D.
    /// </summary>
    public static class IniAttribute
    {
        /// <summary>
        /// Section where callers keep lists of section names, joined with ListDicSeparator.
        /// </summary>
        private const string ListDicSection = "ListDic";
        private const string ListDicSeparator = "<<#<";

        private static Dictionary<string, Dictionary<string, string>> _loaded = new Dictionary<string, Dictionary<string, string>>();
        private static string _loadedPath;
        private static DateTime _loadedTime;

        /// <summary>
        /// The name of the property the expression reads, e.g. GetPropName&lt;X&gt;(a => a.Name).
        /// </summary>
        public static string GetPropName<T>(Expression<Func<T, object>> expression)
        {
            Expression body = expression.Body;
            if (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }
            return ((MemberExpression)body).Member.Name;
        }

        /// <summary>
        /// Reads the whole file; ReadAllKeys and Read then look in it.
        /// </summary>
        public static void LoadAllConfigParams(string strPath)
        {
            _loaded = IniFile.Load(strPath);
            _loadedPath = strPath;
            _loadedTime = File.GetLastWriteTimeUtc(IniFile.LocalPath(strPath));
        }

        /// <summary>
        /// The keys of a section of the file LoadAllConfigParams read, in file order; empty when
        /// the section is missing.
        /// </summary>
        public static List<string> ReadAllKeys(string strSection)
        {
            Dictionary<string, string> section;
            return _loaded.TryGetValue(strSection, out section) ? new List<string>(section.Keys) : new List<string>();
        }

        /// <summary>
        /// A value of the file LoadAllConfigParams read, or strDefault.
        /// </summary>
        public static string Read(string strSection, string strKey, string strDefault = "")
        {
            return IniFile.GetValue(_loaded, strSection, strKey) ?? strDefault;
        }

        /// <summary>
        /// The section names listed under strKey in section [ListDic]; empty when there are none.
        /// </summary>
        public static List<string> GetListDicSection(string strPath, string strKey)
        {
            string value = IniFile.GetValue(Content(strPath), ListDicSection, strKey) ?? string.Empty;
            return new List<string>(value.Split(new[] { ListDicSeparator }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Sets the conventional properties of obj found in the section; missing keys and values
        /// that do not convert leave the property as it is. For each special property onLoad gets
        /// (obj, property, the key's text or "", path). Returns obj.
        /// </summary>
        public static T LoadIniConfig<T>(T obj, string strPath, string strSection, Action<T, PropertyInfo, string, string> onLoad = null)
        {
            var content = Content(strPath);
            foreach (PropertyInfo pinfo in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                string str = IniFile.GetValue(content, strSection, pinfo.Name);
                if (pinfo.IsDefined(typeof(IniConventionalAttributes), true))
                {
                    if (str == null || !pinfo.CanWrite)
                    {
                        continue;
                    }
                    try
                    {
                        pinfo.SetValue(obj, FromIni(str, pinfo.PropertyType), null);
                    }
                    catch (Exception)
                    {
                        // A broken value is skipped like a broken line: the default stays.
                    }
                }
                else if (pinfo.IsDefined(typeof(IniSpecialAttributes), true) && onLoad != null)
                {
                    onLoad(obj, pinfo, str ?? string.Empty, strPath);
                }
            }
            return obj;
        }

        /// <summary>
        /// Stages one key per conventional property of obj in the section, and hands each special
        /// property to onSave as (obj, property, its value, path).
        /// </summary>
        public static void SaveIniConfig<T>(T obj, string strPath, string strSection, Action<T, PropertyInfo, object, string> onSave = null)
        {
            foreach (PropertyInfo pinfo in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (pinfo.IsDefined(typeof(IniConventionalAttributes), true))
                {
                    ComSaveIni.WriteIniToDic(strPath, strSection, pinfo.Name, ToIni(pinfo.GetValue(obj, null)));
                }
                else if (pinfo.IsDefined(typeof(IniSpecialAttributes), true) && onSave != null)
                {
                    onSave(obj, pinfo, pinfo.GetValue(obj, null), strPath);
                }
            }
        }

        /// <summary>
        /// The content LoadAllConfigParams read when it is of this file and the file has not
        /// changed since, otherwise the file read afresh.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> Content(string strPath)
        {
            if (strPath == _loadedPath && File.GetLastWriteTimeUtc(IniFile.LocalPath(strPath)) == _loadedTime)
            {
                return _loaded;
            }
            return IniFile.Load(strPath);
        }

        private static string ToIni(object value)
        {
            var items = new List<string>();
            if (value is IDictionary dic)
            {
                foreach (DictionaryEntry entry in dic)
                {
                    items.Add(Escape(ScalarToString(entry.Key)) + "=" + Escape(ScalarToString(entry.Value)));
                }
                return string.Join("|", items);
            }
            if (value is IList list)
            {
                foreach (object item in list)
                {
                    items.Add(Escape(ScalarToString(item)));
                }
                return string.Join("|", items);
            }
            return ScalarToString(value);
        }

        private static object FromIni(string str, Type type)
        {
            if (!type.IsGenericType || type.IsValueType)
            {
                return ScalarFromString(str, type);
            }
            Type[] args = type.GetGenericArguments();
            string[] items = str.Length == 0 ? new string[0] : str.Split('|');
            object ret = Activator.CreateInstance(type);
            if (ret is IDictionary dic)
            {
                foreach (string item in items)
                {
                    int nPos = item.IndexOf('=');
                    dic[ScalarFromString(Unescape(item.Substring(0, nPos)), args[0])] =
                        ScalarFromString(Unescape(item.Substring(nPos + 1)), args[1]);
                }
            }
            else
            {
                foreach (string item in items)
                {
                    ((IList)ret).Add(ScalarFromString(Unescape(item), args[0]));
                }
            }
            return ret;
        }

        private static string ScalarToString(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // "R" so that doubles come back to the same bits.
            if (value is double d)
            {
                return d.ToString("R", CultureInfo.InvariantCulture);
            }
            if (value is float f)
            {
                return f.ToString("R", CultureInfo.InvariantCulture);
            }
            return TypeDescriptor.GetConverter(value).ConvertToInvariantString(value);
        }

        private static object ScalarFromString(string str, Type type)
        {
            // Enum names are read case-sensitively: some enums have names that differ only in case
            // (AxisType BarCode and Barcode), which the converter would mix up.
            if (type.IsEnum && Enum.IsDefined(type, str))
            {
                return Enum.Parse(type, str);
            }
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(str);
        }

        private static string Escape(string str)
        {
            return str.Replace("%", "%25").Replace("|", "%7C").Replace("=", "%3D");
        }

        private static string Unescape(string str)
        {
            return str.Replace("%3D", "=").Replace("%7C", "|").Replace("%25", "%");
        }
    }
}
