/*
 * Carries a friend-request reply with sid, the hash object, error_type and the Friends block, and
 * flattens it to text. Here ToString prints the hash before the error and friends, following this
 * class's property order. The nested Friends block expands its three lists into rows numbered from
 * zero.
 */
namespace FFOAPI
{
    public class FriendRequestReturn : IFFOSession
    {
        public string sid { get; set; }

        public HashJsonHash hash_json_hash { get; set; }

        public string error_type { get; set; }

        public Friends friends { get; set; }

        public override string ToString()
        {
            var result = "FriendRequestReturn:\r\n";
            result += "sid:" + sid + "\r\n";
            result += "hash_json_hash:" + hash_json_hash + "\r\n";
            result += "error_type:" + error_type + "\r\n";
            result += "friends:" + friends + "\r\n";

            return result;
        }

        public class Friends
        {
            public Friend[] requests { get; set; }

            public Friend[] consents { get; set; }

            public Friend[] sent_requests { get; set; }

            public override string ToString()
            {
                var result = "Friends:{\r\n";
                // Each row is a tab, the zero-based index and a colon, so a single request prints
                // as a tab, "0: " and that Friend's own text. Null prints null, and an empty array
                // prints only the label line.
                result += "requests:" + (requests == null ? "null" : "\r\n");
                if (requests != null)
                {
                    for (var i = 0; i < requests.Length; i++)
                    {
                        result += "\t" + i + ": " + requests[i] + "\r\n";
                    }
                }

                result += "consents:" + (consents == null ? "null" : "\r\n");
                if (consents != null)
                {
                    for (var i = 0; i < consents.Length; i++)
                    {
                        result += "\t" + i + ": " + consents[i] + "\r\n";
                    }
                }

                result += "sent_requests:" + (sent_requests == null ? "null" : "\r\n");
                if (sent_requests != null)
                {
                    for (var i = 0; i < sent_requests.Length; i++)
                    {
                        result += "\t" + i + ": " + sent_requests[i] + "\r\n";
                    }
                }

                result += "}\r\n";

                return result;
            }
        }
    }
}
