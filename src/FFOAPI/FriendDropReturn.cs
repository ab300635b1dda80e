/*
 * Holds a friend-drop reply, which has no header or error field: just sid, the Friends block with
 * three friend lists, and the hash object. ToString writes these in order and hands the lists to
 * the nested Friends.ToString, whose rows are numbered from zero.
 */
namespace FFOAPI
{
    public class FriendDropReturn : IFFOSession
    {
        public string sid { get; set; }

        public Friends friends { get; set; }

        public HashJsonHash hash_json_hash { get; set; }

        public override string ToString()
        {
            string result = "FriendDropReturn:\r\n";
            result += "sid:" + sid + "\r\n";
            result += "friends:" + friends + "\r\n";
            result += "hash_json_hash:" + hash_json_hash + "\r\n";

            return result;
        }

        public class Friends
        {
            public Friend[] requests { get; set; }

            public Friend[] consents { get; set; }

            public Friend[] sent_requests { get; set; }

            public override string ToString()
            {
                string result = "Friends:{\r\n";
                // A null array and an empty array print differently. Null gives the literal word
                // null after the label, while an empty array gives the label and a line break with
                // no rows, so the dump tells an absent list from an empty one.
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
