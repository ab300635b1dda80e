/*
 * Models a friend-request-cancel reply made up of sid, header, the Friends block and the hash
 * object, with no error field. ToString concatenates these in that order. The nested
 * Friends.ToString expands each of the three lists into tab-indented rows numbered from zero.
 */
namespace FFOAPI
{
    public class FriendRequestCancelReturn : IFFOSession
    {
        public string sid { get; set; }

        public Header header { get; set; }

        public Friends friends { get; set; }

        public HashJsonHash hash_json_hash { get; set; }

        public override string ToString()
        {
            string result = "FriendRequestCancelReturn:\r\n";
            result += "sid:" + sid + "\r\n";
            result += "header:" + header + "\r\n";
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
                // Each element becomes text through its own ToString during concatenation. A null
                // element inside a non-null array prints as its index with nothing after it,
                // rather than throwing.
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

                // The brace line closes the block, and the outer ToString then adds its own CRLF
                // after it, so a blank line follows the Friends block in the full dump.
                result += "}\r\n";

                return result;
            }
        }
    }
}
