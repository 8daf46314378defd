/*
 * Reads and writes a settings object in one Windows INI section through the Win32 profile
 * functions, mapping each public property of T to a key of the same name. Read builds a new T and
 * fills int and uint properties from integer keys and all other properties from string keys. Write
 * stores each non-null property's ToString, and InitSection removes the keys named after T's
 * properties. Every call resolves filepath with Path.GetFullPath, because the profile functions
 * look in the Windows directory when given a bare file name.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace RvCommon
{
    //******************************************************************
    /// <summary>
    /// iniファイルアクセスクラス。
    /// </summary>
    //******************************************************************
    public class RvIniFile
    {
        //******************************************************************
        /// <summary>
        /// Kernel32.DLLのメソッド
        /// </summary>
        //******************************************************************
        internal static class NativeMethods
        {
            // 指定されたファイルから特定の値取得
            [System.Runtime.InteropServices.DllImport("KERNEL32.DLL", CharSet =
 CharSet.Unicode)]
            public static extern uint GetPrivateProfileString(
             string lpAppName, //セクション名
             string lpKeyName, //項目名
             string lpDefault, // Default値
             System.Text.StringBuilder lpReturnedString, //取得値
             uint nSize, //取得値の最大Byte数
             string lpFileName //iniファイルの名前
            );

            // 指定されたファイルから特定の値取得
            [System.Runtime.InteropServices.DllImport("KERNEL32.DLL", CharSet = CharSet.Unicode)]
            public static extern uint GetPrivateProfileInt(
             string lpAppName,
             string lpKeyName,
             int nDefault,
             string lpFileName
            );

            // 指定されたファイルに特定の値書き込み
            [System.Runtime.InteropServices.DllImport("KERNEL32.DLL", CharSet =
 CharSet.Unicode)]
            public static extern uint WritePrivateProfileString(
             string lpAppName,
             string lpKeyName,
             string lpString,
             string lpFileName
            );
        }

        //******************************************************************
        /// <summary>
        /// iniファイルを読み込んで、集合変数、Read<T>から、要素取得
        /// </summary>
        /// <typeparam name="T">集合変数名</typeparam>
        /// <param name="section">セクション名</param>
        /// <param name="filepath">iniファイル名</param>
        /// <returns></returns>
        //******************************************************************
        public static T Read<T>(string section, string filepath)
        {
            // T needs a public parameterless constructor. Every public property is then assigned,
            // so a missing key gives 0 for int/uint and an empty string otherwise, replacing any
            // value the constructor set.
            T data = (T)Activator.CreateInstance(typeof(T));
            // T クラスのプロパティ一覧から
            foreach (PropertyInfo property in typeof(T).GetProperties())
            {
                //① Intの時
                if (property.PropertyType == typeof(int))
                {
                    property.SetValue(data, (int)NativeMethods.GetPrivateProfileInt(section, property.Name, 0, System.IO.Path.GetFullPath(filepath)));
                }
                //② uint
                else if (property.PropertyType == typeof(uint))
                {
                    property.SetValue(data, NativeMethods.GetPrivateProfileInt(section, property.Name, 0, System.IO.Path.GetFullPath(filepath)));
                }
                //③ その他（Strtingの時）
                else
                {
                    // The API cuts values to fit this 1024-character buffer. Properties of any
                    // type other than int or uint end up here and receive a string, so they must
                    // be string-typed for SetValue to accept it.
                    System.Text.StringBuilder value = new System.Text.StringBuilder(1024);
                    NativeMethods.GetPrivateProfileString(section, property.Name, "", value, (uint)value.Capacity, System.IO.Path.GetFullPath(filepath));
                    property.SetValue(data, value.ToString());
                }
            }

            return data;
        }
        //******************************************************************
        public static void Write<T>(string section, T data, string filepath)
        {
            foreach (PropertyInfo property in typeof(T).GetProperties())
            {
                // Null properties are skipped, which leaves any existing key unchanged. Other
                // values are written via ToString, so Read only restores them if they are int,
                // uint or string.
                if (property.GetValue(data) != null)
                    NativeMethods.WritePrivateProfileString(section, property.Name, property.GetValue(data).ToString(), System.IO.Path.GetFullPath(filepath));
            }
        }
        //******************************************************************
        public static void InitSection<T>(string section, string filepath)
        {
            // A null value deletes each key named after a property of T; keys matching no property
            // name stay in the section.
            foreach (PropertyInfo property in typeof(T).GetProperties())
                NativeMethods.WritePrivateProfileString(section, property.Name, null, System.IO.Path.GetFullPath(filepath));
        }
    }
}
