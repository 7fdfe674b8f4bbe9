/*
 * Builds a one-line description of an object for log output, in the form "{ Name: a=1, b=2 }".
 * Append calls chain and skip null or empty values. ToString closes the brace without changing the
 * builder.
 */
using System.Text;

namespace Ers.Util
{
    public class TraceObject
    {
        private int _fieldCnt = 0;
        private StringBuilder _sb = new StringBuilder();

        public TraceObject(string objName)
        {
            _sb.Append("{ ").Append(objName).Append(":");
        }

        public TraceObject Append(string str, string name)
        {
            if ( !string.IsNullOrEmpty(str)) {
                // The counter puts a comma before every field except the first: new
                // TraceObject("User").Append("bob", "name").Append(null, "age").Append(5, "id")
                // gives "{ User: name=bob, id=5 }".
                if (++_fieldCnt > 1) _sb.Append(",");
                _sb.Append(" ").Append(name).Append("=").Append(str);
            }
            return this;
        }

        public TraceObject Append(object obj, string name)
        {
            if ( obj != null) {
                string str = obj.ToString();
                if ( !string.IsNullOrEmpty(str)) {
                    if (++_fieldCnt > 1) _sb.Append(",");
                    _sb.Append(" ").Append(name).Append("=").Append(obj);
                }
            } 
            return this;
        }
        
        public TraceObject Append(object obj)
        {
            if ( obj != null) {
                // Unnamed values are added whenever they are non-null, even if their text is
                // empty.
                if (++_fieldCnt > 1) _sb.Append(",");
                _sb.Append(" ").Append(obj);
            } 
            return this;
        }

        public override string ToString()
        {
            return _sb + " }";
        }
    }
}
