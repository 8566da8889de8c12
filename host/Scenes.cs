// The four scenes in build order, built from the project's classes as the scene files would hold
// them: 0 Loading, 1 Main (menus), 2 Game (the level and HUD), 3 Final (results).
using System;
using UnityEngine;
using UnityEngine.UI;
using static GameHost.Inspector;

namespace GameHost
{
    public static class Scenes
    {
        /// <summary>Declares assets, prefabs and scenes, then loads scene 0.</summary>
        public static void Start()
        {
            GameAssets.Create();
            Prefabs.Create();
            Engine.AddScene("Loading", Loading);
            Engine.AddScene("Main", MainMenu);
            Engine.AddScene("Game", Game);
            Engine.AddScene("Final", Final);
            UnityEngine.SceneManagement.SceneManager.Load(0);
        }

        static void Loading()
        {
            new GameObject("Loader").AddComponent<Loader>().Set("nextSceneID", 1).LoadOnAwake = true;
            var canvas = new GameObject("LoadingScreen");
            var indicator = canvas.AddComponent<LoaderIndicator>();
            indicator.IndicatorImage = Image(canvas, "Fill");
            indicator.IndicatorText = Text(canvas, "Percent");
        }

        static void MainMenu()
        {
            var camera = new GameObject("MenuCamera");
            camera.AddComponent<Camera>();
            var cameraMoving = camera.AddComponent<CameraMoving>();
            cameraMoving.Positions = new[]
            {
                Child(null, "PersonPoint", new Vector3(0, 1.5f, -4)).transform,
                Child(null, "ClientPoint", new Vector3(0, 3, -8)).transform,
                Child(null, "MainPoint", new Vector3(0, 2, -6)).transform,
            };

            var survivors = Previews(GameAssets.Survivors, -2);
            var maniacs = Previews(GameAssets.Maniacs, 2);

            var hello = new GameObject("HelloWindow");
            var helloWindow = hello.AddComponent<HelloWindow>();
            Text(hello, "Title", "Welcome");
            Button(hello, "Next", helloWindow.Next);

            var main = Child(null, "MainWindow", false);
            var mainWindow = main.AddComponent<MainWindow>();
            mainWindow.SurvivalButton = Button(main, "Survival", mainWindow.Survival);
            mainWindow.HuntingButton = Button(main, "Hunting", mainWindow.Hunting);
            mainWindow.SettingButton = Button(main, "Settings", mainWindow.Setting);
            mainWindow.ExitButton = Button(main, "Exit", mainWindow.Exit);
            mainWindow.Set("cameraMoving", cameraMoving);

            var client = Child(null, "ClientWindow", false);
            var clientWindow = client.AddComponent<ClientWindow>();
            clientWindow.InfoText = Text(client, "Info");
            clientWindow.TickText = Text(client, "Tick");
            clientWindow.stateText = Text(client, "State");
            clientWindow.loading = Image(client, "LoadingRing");
            clientWindow.Set("cameraMoving", cameraMoving);
            Button(client, "Break", clientWindow.Break);
            mainWindow.clientWindow = clientWindow;

            var person = Child(null, "PersonWindow", false);
            var upgrader = PerkUpgrader(person);
            var personWindow = person.AddComponent<PersonWindow>();
            personWindow.Set("userInfo", GameAssets.UserInfo).Set("perkUpgrader", upgrader).Set("cameraMoving", cameraMoving)
                .Set("SwichButton", Button(person, "Switch")).Set("NextButton", Button(person, "NextPerson"))
                .Set("PrevButton", Button(person, "PrevPerson")).Set("BackButton", Button(person, "Back"))
                .Set("GameButton", Button(person, "Play")).Set("BonusButton", Button(person, "Bonus", personWindow.GetBonus))
                .Set("PriceButton", Get(upgrader, "UpdateButton")).Set("TitleText", Text(person, "Name"))
                .Set("DescriptionText", Text(person, "Description")).Set("ClosePersonText", Text(person, "Closed", "This person is locked"))
                .Set("PriceText", Get(upgrader, "PriceText")).Set("MoneyText", CoinText(person, "Bank"))
                .Set("survivorSprite", GameAssets.Sprite("Survivor")).Set("maniacSprite", GameAssets.Sprite("Maniac"))
                .Set("survivors", survivors).Set("maniacs", maniacs);
        }

        static PersonInfoComponent[] Previews(PersonInfo[] persons, float x)
        {
            var result = new PersonInfoComponent[persons.Length];
            for (int i = 0; i < persons.Length; i++)
            {
                var go = Child(null, "Preview " + persons[i].Name, false);
                go.transform.position = new Vector3(x, 0, 0);
                Child(go, "Mesh").AddComponent<MeshRenderer>().material = GameAssets.DefaultMaterial;
                result[i] = go.AddComponent<PersonInfoComponent>();
                result[i].data = persons[i];
                go.AddComponent<RotateInterface>();
            }
            return result;
        }

        static PerkUpgrader PerkUpgrader(GameObject window)
        {
            var tree = Child(window, "PerkTree");
            var upgrader = window.AddComponent<PerkUpgrader>();
            upgrader.Set("TitleText", Text(tree, "PerkTitle")).Set("DescriptionText", Text(tree, "PerkDescription"))
                .Set("PriceText", CoinText(tree, "PerkPrice")).Set("UpdateButton", Button(tree, "Upgrade"))
                .Set("PerkNotAvailable", GameAssets.Sprite("Perk not available")).Set("PerkAvailable", GameAssets.Sprite("Perk available"))
                .Set("PerkActivate", GameAssets.Sprite("Perk activate")).Set("SlotAvailable", GameAssets.Sprite("Slot available"))
                .Set("SlotNotAvailable", GameAssets.Sprite("Slot not available"));
            foreach (var name in new[] { "PerkA1", "PerkA2", "PerkB1", "PerkB2", "PerkC1", "PerkC2", "PerkS" })
                upgrader.Set(name + "Btn", Descripter(tree, name, false));
            foreach (var name in new[] { "SlotA", "SlotB", "SlotC" })
                upgrader.Set(name + "Button", Descripter(tree, name, true));
            return upgrader;
        }

        static PerkDescripter Descripter(GameObject parent, string name, bool slot)
        {
            var button = Button(parent, name);
            var descripter = button.gameObject.AddComponent<PerkDescripter>();
            descripter.slot = slot;
            return descripter.Set("BackImage", button.image).Set("PerkImage", Image(button.gameObject, "Icon"))
                .Set("TreeLeftImage", Image(button.gameObject, "TreeLeft")).Set("TreeRightImage", Image(button.gameObject, "TreeRight"))
                .Set("IdleBackSprite", GameAssets.Sprite("Idle back")).Set("SelectBackSprite", GameAssets.Sprite("Select back"));
        }

        static void Game()
        {
            new GameObject("RoleController").AddComponent<RoleController>();
            var ground = new GameObject("Ground");

            var game = new GameObject("GameController");
            var controller = game.AddComponent<GameController>();
            controller.Set("userInfo", GameAssets.UserInfo);
            controller.SurvivorSpawnPosition = new[]
            {
                Child(null, "SurvivorSpawn1", new Vector3(-10, 0, -10)).transform, Child(null, "SurvivorSpawn2", new Vector3(-6, 0, -12)).transform,
                Child(null, "SurvivorSpawn3", new Vector3(-2, 0, -14)).transform, Child(null, "SurvivorSpawn4", new Vector3(2, 0, -14)).transform,
            };
            controller.ManiacSpawnPosition = new[] { Child(null, "ManiacSpawn", new Vector3(0, 0, 10)).transform };

            var map = new GameObject("Generators").AddComponent<MapObject>();
            map.Prefab = Resources.Load<GameObject>("Prefabs/Generator");
            map.Count = 5;
            map.Positions = new Transform[7];
            for (int i = 0; i < map.Positions.Length; i++)
                map.Positions[i] = Child(ground, "GeneratorPoint" + (i + 1), new Vector3(-15 + 5 * i, 0, (i % 2) * 8 - 4)).transform;

            for (int i = 0; i < 2; i++)
            {
                var gallows = Child(null, "Gallows" + (i + 1), new Vector3(12 * i - 6, 0, 14));
                gallows.AddComponent<Gallows>().Set("Hook", Child(gallows, "Hook", new Vector3(0, 0.5f, 0)).transform);
            }

            var door = Child(null, "Door", new Vector3(0, 0, -20));
            Solid(door, new Vector3(6, 3, 0.5f));
            door.AddComponent<Animator>().AddEvent("Open", "Opened", 1f, false);
            door.AddComponent<DoorClip>();
            door.AddComponent<Door>();
            Solid(Child(null, "ExitWallLeft", new Vector3(-3.25f, 0, -23.75f)), new Vector3(0.5f, 3, 7.5f));
            Solid(Child(null, "ExitWallRight", new Vector3(3.25f, 0, -23.75f)), new Vector3(0.5f, 3, 7.5f));
            Solid(Child(null, "ExitWallBack", new Vector3(0, 0, -27.25f)), new Vector3(7, 3, 0.5f));
            var lever = Child(null, "DoorLever", new Vector3(4, 0, -18));
            lever.tag = "DoorLever";
            var leverCollider = lever.AddComponent<BoxCollider>();
            leverCollider.isTrigger = true;
            leverCollider.size = new Vector3(2, 2, 2);
            lever.AddComponent<Animator>();
            lever.AddComponent<PhotonView>();
            lever.AddComponent<DoorLever>().Set("door", door.GetComponent<Door>());
            lever.AddComponent<ActivatableManager>().Set("_activatables", new ActivatableObject[] { GameAssets.DoorLeverObject });
            var exit = Child(null, "Exit", new Vector3(0, 0, -24));
            var exitCollider = exit.AddComponent<BoxCollider>();
            exitCollider.isTrigger = true;
            exitCollider.size = new Vector3(4, 2, 2);
            exit.AddComponent<ExitDoor>();

            Windows();
            Hud();
        }

        /// <summary>A solid box standing on the ground at the object's position.</summary>
        static void Solid(GameObject go, Vector3 size)
        {
            var box = go.AddComponent<BoxCollider>();
            box.center = new Vector3(0, size.y / 2, 0);
            box.size = size;
        }

        static void Windows()
        {
            var activable = Child(null, "ActivableWindow", false);
            var activableWindow = activable.AddComponent<ActivableWindow>();
            activableWindow.CheckButton = Button(activable, "Check").gameObject;
            activableWindow.LoadImage = Image(activable, "Progress");

            var skill = Child(null, "SkillCheckWindow", false);
            var area = Child(skill, "Area");
            skill.AddComponent<SkillCheckWindow>().Set("Area", area.transform).Set("NormalArea", Image(area, "NormalArea"))
                .Set("GoodArea", Image(area, "GoodArea")).Set("Indicator", Image(skill, "Indicator"));

            var blood = Child(null, "BloodWindow", false);
            blood.AddComponent<BloodWindow>();
            Image(blood, "Blood");

            var disconnect = Child(null, "Disconnect Window", false);
            var finalWindow = disconnect.AddComponent<FinalWindow>();
            Text(disconnect, "Message", "Connection lost");
            Button(disconnect, "Exit", finalWindow.ExitButtonFunction);
        }

        static void Hud()
        {
            var hud = new GameObject("HUD");
            var statistics = hud.AddComponent<GameStatistics>();
            var indicatorType = typeof(GameStatistics).GetNestedType("SurvIndicator", System.Reflection.BindingFlags.NonPublic);
            var indicators = Array.CreateInstance(indicatorType, 4);
            for (int i = 0; i < indicators.Length; i++)
            {
                var go = Child(hud, "Survivor" + (i + 1));
                indicators.SetValue(Activator.CreateInstance(indicatorType, true).Set("stateImages", Image(go, "State"))
                    .Set("fullHpImages", Image(go, "FullHp")).Set("hpImages", Image(go, "Hp")), i);
            }
            statistics.Set("SurvIndicators", indicators).Set("GenerateCount", Text(hud, "GeneratorsLeft"));
            foreach (var state in new[] { "Disconnect", "Healthy", "Wounded", "Сreepy", "Helpless", "Dead", "Free" })
                statistics.Set(state + "StateSprite", GameAssets.Sprite(state));

            var buttons = new PerkButton[4];
            for (int i = 0; i < buttons.Length; i++)
            {
                var button = Button(hud, "Perk" + (i + 1));
                buttons[i] = button.gameObject.AddComponent<PerkButton>();
                buttons[i].StateImage = Image(button.gameObject, "State");
                buttons[i].PerkImage = Image(button.gameObject, "Icon");
                buttons[i].Set("SpriteNotAvailable", GameAssets.Sprite("Perk not available")).Set("SpriteAvailable", GameAssets.Sprite("Perk available"))
                    .Set("SpriteActivatable", GameAssets.Sprite("Perk activatable"));
            }
            hud.AddComponent<PerkManager>().Set("userInfo", GameAssets.UserInfo).Set("PerkButtons", buttons);

            var stamina = Child(hud, "Stamina");
            stamina.AddComponent<Image>();
            stamina.AddComponent<RunCooldownView>();
            var prize = Text(hud, "Prize");
            prize.gameObject.AddComponent<PrizePanel>().Text = prize;
            hud.AddComponent<PlayerInput>().Interfaces = new PlayerIntarfaces();

            new GameObject("SyncStartObjects").AddComponent<SyncStartObjects>()
                .Set("Behaviours", new GameObject[0]).Set("GameObjects", new[] { hud });
        }

        static void Final()
        {
            var go = new GameObject("WinningsWindow");
            var window = go.AddComponent<WinningsWindow>();
            window.userInfo = GameAssets.UserInfo;
            window.Title = Text(go, "Title");
            window.SS = Text(go, "SS");
            window.SE = Text(go, "SE");
            window.BonusText = Text(go, "BonusText", "+100");
            window.PlayerPosition = Child(go, "PlayerPosition").transform;
            Button(go, "Bonus", window.GetBonus);
            Button(go, "Menu", window.ShowMenu);
        }
    }
}
