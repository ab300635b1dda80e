/*
 * Carries a friend-consent reply: a boolean result alongside the sid, header, error_type, Friends
 * and hash fields that the other friend replies use. ToString flattens it into labelled CRLF
 * lines. The outer method writes the top-level fields and hands the three friend lists to the
 * nested Friends.ToString, which prints each entry as an indexed, tab-prefixed row.
 */
namespace FFOAPI
{
    public class FriendConsentReturn : IFFOSession
    {
        public string sid { get; set; }

        public Header header { get; set; }

        public bool result { get; set; }

        public string error_type { get; set; }

        public Friends friends { get; set; }

        public HashJsonHash hash_json_hash { get; set; }

        public override string ToString()
        {
            var result = "FriendConsentReturn:\r\n";
            result += "sid:" + sid + "\r\n";
            result += "header:" + header + "\r\n";
            // The local string is also named result, so this.result is needed to reach the boolean
            // property; without the qualifier the partial text would be concatenated onto itself.
            result += "result:" + this.result + "\r\n";
            result += "error_type:" + error_type + "\r\n";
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
                // With two requests the block reads "requests:" and a line break, then a tab, "0:
                // ", the first entry's text and a line break, then the same for index 1. An empty
                // array prints only the label line, and null prints the word null instead.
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
