using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Common
{
    /// <summary>
    /// 读取 XML 参数文件：XML/文件名.xml 中 组/类型/add(key,value)
    /// </summary>
    public class OperateXML
    {
        public static string XmlPath(string fileName)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML", fileName + ".xml");
        }

        public static Dictionary<string, string> GetBaseParametersByTypeValue(string fileName, string groupValue, string paramTypeValue)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(XmlPath(fileName));
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (XmlElement item in doc.DocumentElement.SelectNodes(groupValue + "/" + paramTypeValue + "/add"))
            {
                dic.Add(item.GetAttribute("key"), item.GetAttribute("value"));
            }
            return dic;
        }
    }
}
