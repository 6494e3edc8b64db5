/*
 * Wraps Json.NET serialization so that every date is written and read in the fixed pattern
 * yyyy-MM-dd HH:mm:ss, through a fresh IsoDateTimeConverter built on each call. The generic class
 * works with a compile-time type, the other with a runtime Type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace MELTATIX.shuitongapp.Utils
{
    public class JsonTool<T>
    {
        //把类转换成json
        public static string ToJson(T obj)
        {
            IsoDateTimeConverter timeFormat = new IsoDateTimeConverter();
            // A date such as 10 Feb 2021 15:00 becomes "2021-02-10 15:00:00", with no fraction or
            // time zone.
            timeFormat.DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
            string retstr = JsonConvert.SerializeObject(obj, timeFormat);
            return retstr;
        }

        //把json转成类 不要反射
        public static T FromJson(string text)
        {
            // Null or empty text short-circuits to default(T), which is null for reference types,
            // without calling Json.NET.
            if (!string.IsNullOrEmpty(text))
            {
                IsoDateTimeConverter timeFormat = new IsoDateTimeConverter();
                timeFormat.DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
                return JsonConvert.DeserializeObject<T>(text, timeFormat);
            }
            else
            {
                return default(T);
            }
          
        }

        //有时可以不要纪律具体是哪个类 转后
        public static object FromJson2(string text)
        {
            IsoDateTimeConverter timeFormat = new IsoDateTimeConverter();
            timeFormat.DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.Converters.Add(timeFormat); 
            // With no target type, Json.NET returns a JObject for a JSON object, which callers
            // elsewhere cast to.
            return JsonConvert.DeserializeObject(text, jsonSerializerSettings);
        }
    }

    public class JsonTool
    {
        public static object FromJson(string text, Type t)
        {
            IsoDateTimeConverter timeFormat = new IsoDateTimeConverter();
            timeFormat.DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
            return JsonConvert.DeserializeObject(text, t, timeFormat);
        }


        public static string ToJson(object o, Type t)
        {
            IsoDateTimeConverter timeFormat = new IsoDateTimeConverter();
            timeFormat.DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
            JsonSerializerSettings setting = new JsonSerializerSettings();
            // Auto writes a $type property only where an object's runtime type differs from its
            // declared type.
            setting.TypeNameHandling = TypeNameHandling.Auto;
            setting.Converters.Add(timeFormat);
            return JsonConvert.SerializeObject(o, t, setting);
        }


    }
}
