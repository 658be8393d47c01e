/*
 * Reads parameter definitions from XML files in the application's XML folder. Root loads the whole
 * file again on every call. GetBaseParametersByGroupValue lists each child element of a group by
 * name with its text attribute, and GetBaseParametersByTypeValue lists key and value attributes of
 * the add elements under one group and type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Common
{
    /// <summary>
    /// 读取 XML 参数文件：XML/文件名.xml 中 组/类型(text)/add(key,value)
    /// </summary>
    public class OperateXML
    {
        private static XmlElement Root(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML", fileName + ".xml"));
            return doc.DocumentElement;
        }

        /// <summary>
        /// 组下的类型：类型名与其 text
        /// </summary>
        public static Dictionary<string, string> GetBaseParametersByGroupValue(string fileName, string groupValue)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // groupValue is evaluated as an XPath relative to the root element; a path matching
            // nothing gives an empty dictionary.
            foreach (XmlElement type in Root(fileName).SelectNodes(groupValue + "/*"))
            {
                // Dictionary.Add throws ArgumentException if two child elements share a name.
                dic.Add(type.Name, type.GetAttribute("text"));
            }
            return dic;
        }

        public static Dictionary<string, string> GetBaseParametersByTypeValue(string fileName, string groupValue, string paramTypeValue)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (XmlElement item in Root(fileName).SelectNodes(groupValue + "/" + paramTypeValue + "/add"))
            {
                // A missing key or value attribute reads as an empty string; a repeated key
                // throws.
                dic.Add(item.GetAttribute("key"), item.GetAttribute("value"));
            }
            return dic;
        }
    }
}
