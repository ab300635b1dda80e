/*
 * Holds the fields of a friend-cancel reply as settable properties and renders them as a labelled
 * text dump, one CRLF-ended line per field. The outer ToString appends each field in declaration
 * order. The nested Friends object adds its own braced block when string concatenation calls its
 * ToString, so the dump nests one level. A null reference field prints as an empty value after its
 * label, because concatenating null in C# yields an empty string.
 */
namespace FFOAPI
{
    public class FriendCancelReturn : IFFOSession
    {
        public string sid { get; set; }

        public Header header { get; set; }

        public string error_type { get; set; }

        public Friends friends { get; set; }

        public HashJsonHash hash_json_hash { get; set; }

        public override string ToString()
        {
            string result = "FriendCancelReturn:\r\n";
            result += "sid:" + sid + "\r\n";
            result += "header:" + header + "\r\n";
            result += "error_type:" + error_type + "\r\n";
            result += "friends:" + friends + "\r\n";
            result += "hash_json_hash:" + hash_json_hash + "\r\n";

            return result;
        }

        /// <summary>
        /// Nested inside the reply type, so it is a distinct type from the same-shaped Friends
        /// classes nested in the other friend replies, and an instance of one cannot be assigned to
        /// another.
        /// </summary>
        public class Friends
        {
            public Friend[] requests { get; set; }

            public Friend[] consents { get; set; }

            public Friend[] sent_requests { get; set; }

            public override string ToString()
            {
                string result = "Friends:{\r\n";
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
