/*
 * Holds a mailbox open reply: sid, header, per-category counts, the mails listed under failed, and
 * the hash. ToString prints them in that order. It expands failed into rows numbered from zero and
 * prints the counts through the nested MailCategory block.
 */
namespace FFOAPI
{
    public class MailboxOpenReturn : IFFOSession
    {
        public string sid { get; set; }

        public Header header { get; set; }

        public MailCategory category { get; set; }

        public Mail[] failed { get; set; }

        public HashJsonHash hash_json_hash { get; set; }

        public override string ToString()
        {
            string result = "MailboxOpenReturn:\r\n";
            result += "sid:" + sid + "\r\n";
            result += "header:" + header + "\r\n";
            result += "category:" + category + "\r\n";
            // An empty failed array prints just the label line, while null prints null, so the
            // dump keeps the two cases apart.
            result += "failed:" + (failed == null ? "null" : "\r\n");
            if (failed != null)
            {
                for (var i = 0; i < failed.Length; i++)
                {
                    result += "\t" + i + ": " + failed[i] + "\r\n";
                }
            }

            result += "hash_json_hash:" + hash_json_hash + "\r\n";

            return result;
        }

        public class MailCategory
        {
            public int present { get; set; }

            public int vault { get; set; }

            public int unnei { get; set; }

            public override string ToString()
            {
                var result = "MailCategory:{\r\n";
                result += "present:" + present + "\r\n";
                result += "vault:" + vault + "\r\n";
                result += "unnei:" + unnei + "\r\n";
                result += "}\r\n";

                return result;
            }
        }
    }
}
