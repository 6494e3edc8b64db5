using System.Collections.Generic;

namespace MELTATIX.shuitongapp.ValueObject
{
    public class SuperVO
    {
        private Dictionary<string, object> values = new Dictionary<string, object>();

        public object getValue(string name)
        {
            object value;
            // A missing name and a stored null both give null; names are case-sensitive.
            return values.TryGetValue(name, out value) ? value : null;
        }

        public void setValue(string name, object value)
        {
            values[name] = value;
        }
    }
}
