/*
 * Holds one page of inside missions with page and total_count, and renders it as text. ToString
 * writes the scalar fields, then each InsideMission as a row numbered from zero. Each mission
 * prints its own braced block, which in turn embeds its MissionReward block, giving three levels
 * of nesting.
 */
namespace FFOAPI
{
    public class InsideMissionListReturn : IFFOSession
    {
        public string sid { get; set; }

        public HashJsonHash hash_json_hash { get; set; }

        public int page { get; set; }

        public int total_count { get; set; }

        public InsideMission[] missions { get; set; }

        public override string ToString()
        {
            string result = "InsideMissionListReturn:\r\n";
            result += "sid:" + sid + "\r\n";
            result += "hash_json_hash:" + hash_json_hash + "\r\n";
            result += "page:" + page + "\r\n";
            result += "total_count:" + total_count + "\r\n";
            // total_count prints as its own value and is not derived from missions.Length, so the
            // two numbers in the dump can differ.
            result += "missions:" + (missions == null ? "null" : "\r\n");
            if (missions != null)
            {
                for (var i = 0; i < missions.Length; i++)
                {
                    result += "\t" + i + ": " + missions[i] + "\r\n";
                }
            }

            return result;
        }

        public class InsideMission
        {
            public int mission_id { get; set; }

            public string title { get; set; }

            public int mission_param { get; set; }

            public int current_param { get; set; }

            /// <summary>
            /// Declared ulong, so it holds no negative values and prints as an unsigned decimal
            /// number.
            /// </summary>
            public ulong start_at { get; set; }

            public bool is_cleared { get; set; }

            public bool is_received { get; set; }

            public MissionReward reward { get; set; }

            public override string ToString()
            {
                var result = "InsideMission:{\r\n";
                result += "mission_id:" + mission_id + "\r\n";
                result += "title:" + title + "\r\n";
                result += "mission_param:" + mission_param + "\r\n";
                result += "current_param:" + current_param + "\r\n";
                result += "start_at:" + start_at + "\r\n";
                result += "is_cleared:" + is_cleared + "\r\n";
                result += "is_received:" + is_received + "\r\n";
                result += "reward:" + reward + "\r\n";
                result += "}\r\n";

                return result;
            }

            /// <summary>
            /// Nested inside InsideMission, so its full name is
            /// InsideMissionListReturn.InsideMission.MissionReward. Its kind, item_id and count
            /// match the shape of the gacha item types, but it is a separate type.
            /// </summary>
            public class MissionReward
            {
                public string kind { get; set; }

                public int item_id { get; set; }

                public int count { get; set; }

                public override string ToString()
                {
                    var result = "MissionReward:{\r\n";
                    result += "kind:" + kind + "\r\n";
                    result += "item_id:" + item_id + "\r\n";
                    result += "count:" + count + "\r\n";
                    result += "}\r\n";

                    return result;
                }
            }
        }
    }
}
