/*
 * Holds a gacha start reply: a failure flag, an acquisitions array of units, consumes, achievement
 * notices, paid_gem and a units array, alongside sid, header and hash. ToString prints these in
 * declaration order. It expands each of the three arrays into rows numbered from zero and prints
 * every other field through its own text.
 */
namespace FFOAPI
{
    public class GachaStartReturn : IFFOSession
    {
        public string sid { get; set; }

        public Header header { get; set; }

        public bool is_failed { get; set; }

        public Unit[] acquisitions { get; set; }

        public GachaConsumes consumes { get; set; }

        public HashJsonHash hash_json_hash { get; set; }

        public AchievementNotice[] achievement_notices { get; set; }

        public int paid_gem { get; set; }

        public Unit[] units { get; set; }

        public override string ToString()
        {
            string result = "GachaStartReturn:\r\n";
            result += "sid:" + sid + "\r\n";
            result += "header:" + header + "\r\n";
            // A bool concatenates as True or False, so a default instance shows is_failed:False.
            result += "is_failed:" + is_failed + "\r\n";
            result += "acquisitions:" + (acquisitions == null ? "null" : "\r\n");
            if (acquisitions != null)
            {
                for (var i = 0; i < acquisitions.Length; i++)
                {
                    result += "\t" + i + ": " + acquisitions[i] + "\r\n";
                }
            }

            result += "consumes:" + consumes + "\r\n";
            result += "hash_json_hash:" + hash_json_hash + "\r\n";
            // The hash prints between consumes and the notices, following declaration order rather
            // than grouping the arrays together.
            result += "achievement_notices:" + (achievement_notices == null ? "null" : "\r\n");
            if (achievement_notices != null)
            {
                for (var i = 0; i < achievement_notices.Length; i++)
                {
                    result += "\t" + i + ": " + achievement_notices[i] + "\r\n";
                }
            }

            result += "paid_gem:" + paid_gem + "\r\n";
            result += "units:" + (units == null ? "null" : "\r\n");
            if (units != null)
            {
                for (var i = 0; i < units.Length; i++)
                {
                    result += "\t" + i + ": " + units[i] + "\r\n";
                }
            }

            return result;
        }
    }
}
