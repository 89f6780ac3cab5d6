/*
 * Reads named child elements of an XML node as text, integers or Guids; the optional flag decides
 * whether a missing element yields a default or throws.
 */
using System;
using System.Xml;

namespace CECommon.Settings
{
    public static class SettingsLoader
    {
        public static string LoadString(XmlNode xnMain, string name, bool optional)
        {
            XmlNode xn = xnMain.SelectSingleNode(name);
            if (xn != null)
                return xn.InnerText;

            if (optional)
                return null;

            throw new Exception("Setting '" + name + "' is missing");
        }

        public static int LoadInteger(XmlNode xnMain, string name, bool optional)
        {
            string s = LoadString(xnMain, name, optional);
            // A missing optional setting gives 0, while present but empty text makes int.Parse
            // throw.
            return s == null ? 0 : int.Parse(s);
        }

        public static Guid LoadGuid(XmlNode xnMain, string name, bool optional)
        {
            string s = LoadString(xnMain, name, optional);
            return s == null ? new Guid() : Guid.Parse(s);
        }
    }
}
