/*
 * Holds one page of mails with page and max_page. ToString prints sid, then each Mail as a row
 * numbered from zero (or null when the array is absent), then the two page numbers and the hash.
 */
namespace FFOAPI
{
    public class MailboxListReturn : IFFOSession
    {
        public string sid { get; set; }

        public Mail[] mails { get; set; }

        public int page { get; set; }

        public int max_page { get; set; }

        public HashJsonHash hash_json_hash { get; set; }

        public override string ToString()
        {
            string result = "MailboxListReturn:\r\n";
            result += "sid:" + sid + "\r\n";
            result += "mails:" + (mails == null ? "null" : "\r\n");
            if (mails != null)
            {
                for (var i = 0; i < mails.Length; i++)
                {
                    result += "\t" + i + ": " + mails[i] + "\r\n";
                }
            }

            // Both page values print as plain integers, and max_page is not derived from
            // mails.Length.
            result += "page:" + page + "\r\n";
            result += "max_page:" + max_page + "\r\n";
            result += "hash_json_hash:" + hash_json_hash + "\r\n";

            return result;
        }
    }
}
