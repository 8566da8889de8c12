// The start: builds the scenes on the engine stand-in and runs the frame loop on typed commands,
// one a line (see README). Debug.Log lines go to the output.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GameHost
{
    public static class Program
    {
        const string Help = "Commands: frames N | click Name | press Name | key Name | release Name | mouse down|up | look DX | scene Name | show | quit";

        public static int Main(string[] args)
        {
            Scenes.Start();
            Console.WriteLine(Help);
            Console.WriteLine("-- scene " + SceneManager.GetActiveScene().name + " --");
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                try { Run(line.Trim()); }
                catch (Exception e) { Console.WriteLine("! " + e.Message); }
            }
            Console.WriteLine("Bye.");
            return 0;
        }

        static void Run(string line)
        {
            if (line.Length == 0 || line.StartsWith("#")) return;
            var parts = line.Split(new[] { ' ' }, 2);
            string argument = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0].ToLowerInvariant())
            {
                case "frames": Frames(int.Parse(argument)); break;
                case "click": Click(argument); break;
                case "press": Press(argument); break;
                case "key": Input.SetKey(Key(argument), true); break;
                case "release": Input.SetKey(Key(argument), false); break;
                case "mouse": Input.SetKey(KeyCode.Mouse0, argument == "down"); break;
                case "look": Input.Move(float.Parse(argument, CultureInfo.InvariantCulture), 0); break;
                case "scene": SceneManager.LoadScene(argument); Frames(1); break;
                case "show": Show(); break;
                case "quit": Application.Quit(); break;
                default: Console.WriteLine(Help); break;
            }
        }

        static KeyCode Key(string name)
        {
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        static void Frames(int count)
        {
            for (int i = 0; i < count && !Engine.QuitRequested; i++)
            {
                string scene = SceneManager.GetActiveScene().name;
                Engine.Frame();
                if (SceneManager.GetActiveScene().name != scene)
                    Console.WriteLine("-- scene " + SceneManager.GetActiveScene().name + " --");
            }
        }

        static void Click(string name)
        {
            var button = Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Button>()).FirstOrDefault(b => b.gameObject.name == name);
            if (button == null) Console.WriteLine("No button " + name + " on screen.");
            else if (!button.interactable) Console.WriteLine(name + " is not interactable.");
            else button.onClick.Invoke();
        }

        /// <summary>A left mouse press over the named object: the button goes down and the object gets OnMouseDown.</summary>
        static void Press(string name)
        {
            var target = Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Transform>()).FirstOrDefault(t => t.gameObject.name == name);
            if (target == null) { Console.WriteLine("No object " + name + " on screen."); return; }
            Input.SetKey(KeyCode.Mouse0, true);
            target.gameObject.SendMessage("OnMouseDown");
        }

        static void Show()
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Scene {0}, time {1:0.00}s", SceneManager.GetActiveScene().name, Time.time));
            foreach (var root in Engine.Roots)
            {
                var texts = root.GetComponentsInChildren<Text>().Where(t => t.enabled && t.text.Length > 0 && t.gameObject.name != "Label")
                    .Select(t => Name(t, root) + ": " + t.text);
                var fills = root.GetComponentsInChildren<Image>().Where(i => i.fillAmount < 1f)
                    .Select(i => string.Format(CultureInfo.InvariantCulture, "{0} fill {1:0.00}", i.gameObject.name, i.fillAmount));
                var turns = root.GetComponentsInChildren<Transform>().Where(i => i != root.transform && i.localRotation.z != 0f)
                    .Select(i => string.Format(CultureInfo.InvariantCulture, "{0} turn {1:0.00}", i.gameObject.name, (360f - i.localRotation.eulerAngles.z) % 360f / 360f));
                var buttons = root.GetComponentsInChildren<Button>().Select(b => "[" + b.gameObject.name + (b.interactable ? "" : " (off)")
                    + (b.GetComponent<PerkDescripter>() != null ? " " + b.GetComponent<PerkDescripter>().State : "") + "]");
                var facing = root.GetComponents<RotateInterface>().Select(r => string.Format(CultureInfo.InvariantCulture, "facing {0:0}", r.transform.eulerAngles.y));
                var all = texts.Concat(fills).Concat(turns).Concat(buttons).Concat(facing).ToList();
                if (all.Count > 0) Console.WriteLine("  " + root.name + ": " + string.Join(" | ", all));
            }
            ShowUser();
        }

        /// <summary>A UI element's name, with its parent's when that is not the window itself (Bank/SS).</summary>
        static string Name(Component element, GameObject root)
        {
            var parent = element.transform.parent;
            return parent == null || parent == root.transform ? element.gameObject.name : parent.gameObject.name + "/" + element.gameObject.name;
        }

        static void ShowUser()
        {
            if (SceneManager.GetActiveScene().name != "Game" || User.Mine == null) return;
            var user = User.Mine;
            var state = user is Survivor ? ((Survivor)user).State + string.Format(CultureInfo.InvariantCulture, ", HP {0:0}", ((Survivor)user).HP)
                : "maniac" + (((Maniac)user).OnAttack ? ", attacking" : "");
            Console.WriteLine("  You: " + user.name + " at " + user.transform.position + string.Format(CultureInfo.InvariantCulture, " facing {0:0}", user.transform.eulerAngles.y) + ", " + state + ", run " + (MoveController.Mine.CanRun ? "on" : "off")
                + string.Format(CultureInfo.InvariantCulture, " (speed {0:0.#}/{1:0.#})", MoveController.Mine.walkSpeed, MoveController.Mine.runSpeed));
            var animation = new[] { "Walk", "Run", "Attack", "HangUp", "Break", "Repair", "Heal", "Help", "Throw" }.Where(p => user.animator.GetBool(p));
            var sounds = user.sound.GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name);
            Console.WriteLine("  Animation: " + string.Join(", ", animation) + "; sounds: " + string.Join(", ", sounds));
            var target = user.Activator.Target;
            Console.WriteLine("  Near: " + (target != null ? target.Name + " (" + target.Manager.name + ")" : "nothing")
                + (user.Activator.IsActivating ? ", activating " + user.Activator.Activating.Name : ""));
            var generators = UnityEngine.Object.FindObjectsOfType<Generator>()
                .Select(g => string.Format(CultureInfo.InvariantCulture, "{0} {1:0.0}/{2}", g.transform.position, g.Progress, g.FullProgress));
            var grenades = UnityEngine.Object.FindObjectsOfType<Grenade>().Select(g => g.transform.position + (g.Boom.activeSelf ? " boom" : ""));
            Console.WriteLine("  Footprints: " + UnityEngine.Object.FindObjectsOfType<Footprint>().Length + "; grenades: " + string.Join(", ", grenades)
                + "; perks: " + string.Join(", ", Engine.Roots.SelectMany(r => r.GetComponentsInChildren<PerkButton>()).Where(b => b.Perk != null)
                    .Select(b => b.Perk.Title + (b.Perk.IsActivable ? string.Format(CultureInfo.InvariantCulture, " {0:0}%", 100 * b.Perk.ActiveCooldownPercent) : ""))));
            var icons = Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Image>()).Where(i => i.gameObject.name == "State" && i.sprite != null && i.transform.parent.gameObject.name.StartsWith("Survivor"));
            Console.WriteLine("  HUD icons: " + string.Join(", ", icons.Select(i => i.transform.parent.gameObject.name + " " + i.sprite.name)));
            Console.WriteLine("  Generators: " + string.Join(", ", generators) + "; left " + RoleController.NeedGeneratorCount + "; prize " + CoinSystem.Prize);
        }
    }
}
