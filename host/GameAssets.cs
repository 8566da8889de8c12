// The project's assets in their plainest working form, as the editor would hold them: the
// activator and activatable assets, the perk assets in their PerkEvo levels, a PerkSystem per
// person, PerkCost and UserInfo. Sprites, materials and clips are blank placeholders.
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
    public static class GameAssets
    {
        public static UserInfo UserInfo;
        public static PersonInfo[] Survivors;
        public static PersonInfo[] Maniacs;
        public static PerkCost PerkCost;
        public static readonly Dictionary<string, Sprite> Sprites = new Dictionary<string, Sprite>();
        public static Material DefaultMaterial, OutlineMaterial;

        public static SurvivorActivatorObject SurvivorActivator;
        public static ManiacActivatorObject ManiacActivator;
        public static ActivatableObject[] SurvivorActivatables;
        public static ActivatableObject[] GeneratorActivatables;
        public static DoorLeverObject DoorLeverObject;

        public static Sprite Sprite(string name)
        {
            Sprite sprite;
            if (!Sprites.TryGetValue(name, out sprite)) Sprites[name] = sprite = Inspector.Sprite(name);
            return sprite;
        }

        public static void Create()
        {
            Sprites.Clear();
            DefaultMaterial = new Material { name = "Default" };
            OutlineMaterial = new Material { name = "Outline" };

            SurvivorActivator = Asset<SurvivorActivatorObject>("SurvivorActivator");
            ManiacActivator = Asset<ManiacActivatorObject>("ManiacActivator");
            SurvivorActivatables = new ActivatableObject[]
            {
                Asset<HealableObject>("Healable"), Asset<HangUpHelpObject>("HangUpHelp"), Asset<HealSelfObject>("HealSelf"),
                Asset<OneMoreChanceObject>("OneMoreChance"), Asset<HangUpManObject>("HangUpMan"),
            };
            GeneratorActivatables = new ActivatableObject[] { Asset<GeneratorRepairObject>("GeneratorRepair"), Asset<GeneratorBreakObject>("GeneratorBreak") };
            DoorLeverObject = Asset<DoorLeverObject>("DoorLever");

            PerkCost = Asset<PerkCost>("PerkCost");
            PerkCost.Slots = Coins(50, 100, 150, 200);
            PerkCost.FirstOpenA = Coins(50, 100, 150);
            PerkCost.SecondOpenA = Coins(75, 125, 175);
            PerkCost.FirstOpenB = Coins(100, 150, 200);
            PerkCost.SecondOpenB = Coins(125, 175, 225);
            PerkCost.FirstOpenC = Coins(150, 200, 250);
            PerkCost.SecondOpenC = Coins(175, 225, 275);
            PerkCost.OpenS = Coins(300, 400, 500);

            var sprintBurst = Evo<SprintBurstPerk>("Sprint Burst", "Run 1.5 times faster for a while", "time", 2f, 3f, 4f, "cooldown", 60f, 50f, 40f);
            var selfCare = Evo<SelfCarePerk>("Self Care", "Heal yourself when wounded", "RatePercent", 30f, 40f, 50f);
            var adrenaline = Evo<AdrenalinePerk>("Adrenaline", "Run faster when the exit opens", "time", 2f, 3f, 4f);
            var lightweight = Evo<LightweightPerk>("Lightweight", "Your footprints fade sooner", "DeductTime", 1f, 2f, 3f);
            var leader = Evo<LeaderPerk>("Leader", "Repair together faster", "Bonus", 5f, 10f, 15f);
            var lastManStanding = Evo<LastManStandingPerk>("Last Man Standing", "Repair faster when you are the last one", "BonusPercent", 50f, 75f, 100f);
            var oneMoreChance = Evo<OneMoreChancePerk>("One More Chance", "One attempt to escape the gallows", "GoodArea", 0.05f, 0.08f, 0.1f, "NormalArea", 0.05f, 0.08f, 0.1f);
            var bait = Evo<BaitPerk>("Bait", "Throw a grenade", "cooldown", 50f, 40f, 30f);
            var goosebumps = Evo<GoosebumpsPerk>("Goosebumps", "Feel the maniac looking at you", "radius", 10f, 15f, 20f);
            var noOneLeftBehind = Evo<NoOneLeftBehindPerk>("No One Left Behind", "More prize when the exit opens", "BonusRatio", 1.5f, 1.75f, 2f);

            var bloodPhobia = Evo<BloodPhobiaPerk>("Blood Phobia", "Survivors work slower", "DebuffBonus", 5f, 7.5f, 10f);
            var bloodlust = Evo<BloodlustPerk>("Bloodlust", "Stamina refills faster", "BonusPercent", 5f, 10f, 15f);
            var bloodyWounds = Evo<BloodyWoundsPerk>("Bloody Wounds", "Wounded footprints last longer", "BloodBonusPercent", 10f, 20f, 30f);
            var dreadful = Evo<DreadfulPerk>("Dreadful", "You are heard further, prize grows", "BonusRatio", 1.5f, 1.75f, 2f);
            var hunter = Evo<HunterPerk>("Hunter", "See crawling survivors nearby", "Radius", 10f, 15f, 20f);
            var iSeeYou = Evo<ISeeYouPerk>("I See You", "See survivors healing nearby", "Radius", 10f, 15f, 20f);
            var noEscape = Evo<NoEscapePerk>("No Escape", "A double-damage attack once the exit opens");

            Survivors = new[]
            {
                Person("Bouncer", "A strong survivor", "Prefabs/Bouncer", "Models/Bouncer", true,
                    Tree("Bouncer", sprintBurst, selfCare, adrenaline, lightweight, leader, lastManStanding, oneMoreChance)),
                Person("Runner", "A fast survivor", "Prefabs/Bouncer", "Models/Runner", true,
                    Tree("Runner", bait, goosebumps, noOneLeftBehind, adrenaline, lastManStanding, leader, oneMoreChance)),
                Person("Medic", "A careful survivor", "Prefabs/Bouncer", "Models/Medic", false,
                    Tree("Medic", selfCare, sprintBurst, lightweight, bait, noOneLeftBehind, goosebumps, oneMoreChance)),
            };
            Maniacs = new[]
            {
                Person("Butcher", "A maniac with a saw", "Prefabs/Butcher", "Models/Butcher", true,
                    Tree("Butcher", bloodlust, bloodyWounds, bloodPhobia, dreadful, hunter, iSeeYou, noEscape)),
                Person("Stalker", "A silent maniac", "Prefabs/Butcher", "Models/Stalker", false,
                    Tree("Stalker", bloodyWounds, bloodlust, dreadful, bloodPhobia, iSeeYou, hunter, noEscape)),
            };

            UserInfo = Asset<UserInfo>("UserInfo");
            UserInfo.Person = Survivors[0];
            Engine.AddAsset("UserInfo", UserInfo);
        }

        static T Asset<T>(string name) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            return asset;
        }

        static Coin[] Coins(params int[] values)
        {
            var coins = new Coin[values.Length];
            for (int i = 0; i < values.Length; i++) coins[i] = new Coin(values[i]);
            return coins;
        }

        /// <summary>Three levels of one perk; each field name is followed by its three level values.</summary>
        static Perk[] Evo<T>(string title, string description, params object[] fields) where T : Perk
        {
            var levels = new Perk[3];
            for (int level = 0; level < 3; level++)
            {
                var perk = Asset<T>(typeof(T).Name.Replace("Perk", "") + (level + 1));
                perk.Title = title;
                perk.Description = description;
                perk.SpriteAvailable = Sprite(title);
                perk.SpriteNotAvailable = Sprite(title + " off");
                for (int i = 0; i < fields.Length; i += 4)
                    perk.Set((string)fields[i], fields[i + 1 + level]);
                levels[level] = perk;
            }
            return levels;
        }

        static PerkSystem Tree(string name, params Perk[][] evos)
        {
            var perks = Asset<PerkSystem>(name);
            perks.costs = PerkCost;
            perks.PerkA1 = Evo(evos[0]);
            perks.PerkA2 = Evo(evos[1]);
            perks.PerkB1 = Evo(evos[2]);
            perks.PerkB2 = Evo(evos[3]);
            perks.PerkC1 = Evo(evos[4]);
            perks.PerkC2 = Evo(evos[5]);
            perks.PerkS = Evo(evos[6]);
            return perks;
        }

        static PerkSystem.PerkEvo Evo(Perk[] levels)
        {
            return new PerkSystem.PerkEvo().Set("Levels", levels);
        }

        static PersonInfo Person(string name, string description, string gamePrefab, string modelPrefab, bool open, PerkSystem perks)
        {
            return new PersonInfo
            {
                Name = name, Description = description, Image = Sprite(name), GamePrefabPath = gamePrefab,
                ModelPrefabPath = modelPrefab, perks = perks, Open = open,
            };
        }
    }
}
