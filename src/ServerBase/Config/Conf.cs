using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace ServerBase.Config
{
    /// <summary>
    /// The config tables. InitConfSettings fills each one from Resources/Config/&lt;Table&gt;.json, a
    /// JSON array of rows, in the order of their keys, so enumeration follows the keys.
    /// </summary>
    public static class Conf
    {
        /// <summary>
        /// Hero and robot rows, by ID.
        /// </summary>
        public static Dictionary<int, PlayerReference> PlayerReference = new Dictionary<int, PlayerReference>();

        /// <summary>
        /// Monster rows, by ID.
        /// </summary>
        public static Dictionary<int, MonsterReference> MonsterReference = new Dictionary<int, MonsterReference>();

        /// <summary>
        /// Hero and monster skills, by SkillID.
        /// </summary>
        public static Dictionary<int, SkillReference> SkillReference = new Dictionary<int, SkillReference>();

        /// <summary>
        /// Weapons, by ID.
        /// </summary>
        public static Dictionary<int, WeaponReference> WeaponReference = new Dictionary<int, WeaponReference>();

        /// <summary>
        /// Weapon levels, by WeaponID * 1000 + Level.
        /// </summary>
        public static Dictionary<int, WeaponLevelReference> WeaponLevelReference = new Dictionary<int, WeaponLevelReference>();

        /// <summary>
        /// Weapon grades, by WeaponID * 1000 + Grade.
        /// </summary>
        public static Dictionary<int, WeaponGradeReference> WeaponGradeReference = new Dictionary<int, WeaponGradeReference>();

        /// <summary>
        /// Items, by ID.
        /// </summary>
        public static Dictionary<int, ItemReference> ItemReference = new Dictionary<int, ItemReference>();

        /// <summary>
        /// Energy, damage and offline levels, by Level.
        /// </summary>
        public static Dictionary<int, LevelReference> LevelReference = new Dictionary<int, LevelReference>();

        /// <summary>
        /// Stages, by Stage.
        /// </summary>
        public static Dictionary<int, StageReference> StageReference = new Dictionary<int, StageReference>();

        /// <summary>
        /// Stage rewards, by Stage.
        /// </summary>
        public static Dictionary<int, RewardReference> RewardReference = new Dictionary<int, RewardReference>();

        /// <summary>
        /// Grill levels, by Level.
        /// </summary>
        public static Dictionary<int, GrillLevelReference> GrillLevelReference = new Dictionary<int, GrillLevelReference>();

        /// <summary>
        /// Grill stages, by ID.
        /// </summary>
        public static Dictionary<int, GrillStageReference> GrillStageReference = new Dictionary<int, GrillStageReference>();

        /// <summary>
        /// Daily missions, by ID.
        /// </summary>
        public static Dictionary<int, DailyMissionReference> DailyMissionReference = new Dictionary<int, DailyMissionReference>();

        /// <summary>
        /// Sign-in days, by position in the file from 1.
        /// </summary>
        public static Dictionary<int, SignReference> SignReference = new Dictionary<int, SignReference>();

        /// <summary>
        /// Buffs, by ID.
        /// </summary>
        public static Dictionary<int, BuffReference> BuffReference = new Dictionary<int, BuffReference>();

        /// <summary>
        /// Dial slots, by position in the file from 1.
        /// </summary>
        public static Dictionary<int, DialReference> DialReference = new Dictionary<int, DialReference>();

        /// <summary>
        /// Skin prices, by UnlockTime.
        /// </summary>
        public static Dictionary<int, SkinPriceReference> SkinPriceReference = new Dictionary<int, SkinPriceReference>();

        /// <summary>
        /// Robot nicknames, by ID.
        /// </summary>
        public static Dictionary<int, NickNameReference> NickNameReference = new Dictionary<int, NickNameReference>();

        /// <summary>
        /// UI texts, by ID (the index the code reads).
        /// </summary>
        public static Dictionary<int, LanguageReference> LanguageReference = new Dictionary<int, LanguageReference>();

        /// <summary>
        /// Loads every table. A missing file or a duplicate key throws.
        /// </summary>
        public static void InitConfSettings()
        {
            PlayerReference = Load<PlayerReference>("PlayerReference", (row, position) => row.ID);
            MonsterReference = Load<MonsterReference>("MonsterReference", (row, position) => row.ID);
            SkillReference = Load<SkillReference>("SkillReference", (row, position) => row.SkillID);
            WeaponReference = Load<WeaponReference>("WeaponReference", (row, position) => row.ID);
            WeaponLevelReference = Load<WeaponLevelReference>("WeaponLevelReference", (row, position) => row.WeaponID * 1000 + row.Level);
            WeaponGradeReference = Load<WeaponGradeReference>("WeaponGradeReference", (row, position) => row.WeaponID * 1000 + row.Grade);
            ItemReference = Load<ItemReference>("ItemReference", (row, position) => row.ID);
            LevelReference = Load<LevelReference>("LevelReference", (row, position) => row.Level);
            StageReference = Load<StageReference>("StageReference", (row, position) => row.Stage);
            RewardReference = Load<RewardReference>("RewardReference", (row, position) => row.Stage);
            GrillLevelReference = Load<GrillLevelReference>("GrillLevelReference", (row, position) => row.Level);
            GrillStageReference = Load<GrillStageReference>("GrillStageReference", (row, position) => row.ID);
            DailyMissionReference = Load<DailyMissionReference>("DailyMissionReference", (row, position) => row.ID);
            SignReference = Load<SignReference>("SignReference", (row, position) => position);
            BuffReference = Load<BuffReference>("BuffReference", (row, position) => row.ID);
            DialReference = Load<DialReference>("DialReference", (row, position) => position);
            SkinPriceReference = Load<SkinPriceReference>("SkinPriceReference", (row, position) => row.UnlockTime);
            NickNameReference = Load<NickNameReference>("NickNameReference", (row, position) => row.ID);
            LanguageReference = Load<LanguageReference>("LanguageReference", (row, position) => row.ID);
        }

        /// <summary>
        /// Reads Resources/Config/&lt;table&gt; and returns its rows keyed by key(row, position from 1),
        /// added in ascending key order.
        /// </summary>
        private static Dictionary<int, T> Load<T>(string table, Func<T, int, int> key)
        {
            List<T> rows = JsonConvert.DeserializeObject<List<T>>(Resources.Load<TextAsset>("Config/" + table).text);
            SortedDictionary<int, T> sorted = new SortedDictionary<int, T>();
            for (int i = 0; i < rows.Count; i++)
            {
                sorted.Add(key(rows[i], i + 1), rows[i]);
            }
            return new Dictionary<int, T>(sorted);
        }
    }
}
