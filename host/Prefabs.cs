// The prefabs that the scripts load from Resources (users, generator, grenade, footprint, loader,
// client, preview models), built from the project's classes with their fields set as in the
// inspector, and the clips' animation events declared on their animators.
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
    public static class Prefabs
    {
        public const int XRayGeneratorLayer = 8, XRaySurvivorLayer = 9;

        public static void Create()
        {
            LayerMask.Names[XRayGeneratorLayer] = "XRay Generator";
            LayerMask.Names[XRaySurvivorLayer] = "XRay Survivor";
            foreach (var clip in new[] { "Step0", "Step1", "Step2", "Step3", "Saw", "SkillGood", "SkillNormal", "SkillFail" })
                Engine.AddAsset("Sounds/" + clip, new AudioClip { name = clip });

            var footprint = Engine.AddPrefab("Prefabs/Footprint", go =>
            {
                go.AddComponent<BoxCollider>().isTrigger = true;
                go.GetComponent<BoxCollider>().size = new Vector3(0.6f, 0.4f, 0.6f);
                var emitter = go.AddComponent<EllipsoidParticleEmitter>();
                go.AddComponent<Footprint>().Set("emitter", emitter);
            });

            Engine.AddPrefab("Prefabs/Bouncer", go => Survivor(go, footprint.GetComponent<Footprint>()));
            Engine.AddPrefab("Prefabs/Butcher", Maniac);

            Engine.AddPrefab("Prefabs/Generator", go =>
            {
                go.tag = "Generator";
                var collider = go.AddComponent<BoxCollider>();
                collider.isTrigger = true;
                collider.size = new Vector3(3, 2, 3);
                go.AddComponent<PhotonView>();
                var light = go.AddComponent<Light>();
                go.AddComponent<Generator>().light = light;
                Outlined(go, XRayGeneratorLayer);
                go.AddComponent<ActivatableManager>().Set("_activatables", GameAssets.GeneratorActivatables);
            });

            Engine.AddPrefab("Prefabs/Grenade", go =>
            {
                go.AddComponent<PhotonView>();
                go.AddComponent<Rigidbody>();
                go.AddComponent<MeshRenderer>();
                go.AddComponent<Grenade>().Boom = Inspector.Child(go, "Boom");
            });

            Engine.AddPrefab("Prefabs/PhotonLoader", go =>
            {
                go.AddComponent<PhotonView>();
                var window = Inspector.Child(go, "LoadingWindow", false);
                window.AddComponent<PhotonLoaderIndicator>().IndicatorImage = Inspector.Image(window, "Fill");
                window.GetComponent<PhotonLoaderIndicator>().IndicatorText = Inspector.Text(window, "Percent");
                go.AddComponent<PhotonLoader>().Set("Window", window);
            });

            Engine.AddPrefab("Prefabs/Client", go =>
            {
                go.AddComponent<PhotonView>();
                go.AddComponent<Client>();
            });

            foreach (var person in GameAssets.Survivors) Model(person.ModelPrefabPath);
            foreach (var person in GameAssets.Maniacs) Model(person.ModelPrefabPath);
        }

        static void Model(string path)
        {
            Engine.AddPrefab(path, go => Inspector.Child(go, "Mesh").AddComponent<MeshRenderer>().material = GameAssets.DefaultMaterial);
        }

        /// <summary>A MeshRenderer child that XRayObject and MultiOutline switch to the outline look.</summary>
        static void Outlined(GameObject go, int layer)
        {
            var renderer = Inspector.Child(go, "Model").AddComponent<MeshRenderer>();
            renderer.material = GameAssets.DefaultMaterial;
            go.AddComponent<MultiOutline>().ComboOutliners = new List<MultiOutline.ComboOutliner>
            {
                new MultiOutline.ComboOutliner
                {
                    Renderers = new List<Renderer> { renderer }, OutlineMaterial = GameAssets.OutlineMaterial, DefaultMaterial = GameAssets.DefaultMaterial,
                },
            };
            go.AddComponent<XRayObject>().Set("layer", (LayerMask)(1 << layer));
        }

        /// <summary>What both sides' users share: the controller (its one collider, which User makes the
        /// reach trigger; its center at the pivot, as MoveController's crouch assumes, so the pivot stands
        /// half the height above the ground), animator, view, sound, cameras.</summary>
        static void UserBase(GameObject go, float reach)
        {
            var controller = go.AddComponent<CharacterController>();
            controller.radius = reach / 2;
            var animator = go.AddComponent<Animator>();
            animator.SetFloat("Footstep", 1);
            animator.AddEvent("Walk", "Step", 0.4f, true);
            go.AddComponent<PhotonView>();
            go.AddComponent<AudioSource>();
            go.AddComponent<AudioListener>();
            var sound = Inspector.Child(go, "Sound").AddComponent<Sound>();
            sound.Set("FolderName", "Sounds").Set("minDistance", 1f).Set("maxDistance", 20f).Set("audioClips", new List<AudioClip>());
            Inspector.Child(go, "Camera", new Vector3(0, 0.7f, 0)).AddComponent<Camera>();
            var xRay = Inspector.Child(go, "XRayCamera", new Vector3(0, 0.7f, 0));
            xRay.AddComponent<Camera>();
            xRay.AddComponent<XRayCamera>().Set("layer", (LayerMask)((1 << XRayGeneratorLayer) | (1 << XRaySurvivorLayer)));
        }

        static void Survivor(GameObject go, Footprint footprint)
        {
            UserBase(go, 1.2f);
            go.GetComponent<Animator>().AddEvent("Throw", "Throw", 0.3f, false);
            var survivor = go.AddComponent<Survivor>();
            survivor.Set("Handle", Inspector.Child(go, "Handle", new Vector3(0.3f, 0.5f, 0.3f)).transform);
            go.AddComponent<MoveController>();
            go.AddComponent<CameraLook>();
            go.AddComponent<AnimController>();
            go.AddComponent<ActivatorManager>().Set("_activators", new ActivatorObject[] { GameAssets.SurvivorActivator });
            go.AddComponent<ActivatableManager>().Set("_activatables", GameAssets.SurvivorActivatables);
            go.AddComponent<PoolFootprint>().Set("FootprintsUnit", footprint);
            go.AddComponent<FootprintController>().Set("Distance", 1f).bloodEffect = Inspector.Child(go, "Blood");
            Outlined(go, XRaySurvivorLayer);
        }

        static void Maniac(GameObject go)
        {
            UserBase(go, 3f);
            var animator = go.GetComponent<Animator>();
            animator.AddEvent("Attack", "Damage", 0.5f, false);
            animator.AddEvent("HangUp", "HangUp", 0.3f, false);
            animator.AddEvent("Break", "GeneratorBreak", 1f, false);
            go.AddComponent<Maniac>();
            go.AddComponent<MoveController>();
            go.AddComponent<CameraLook>();
            go.AddComponent<AnimController>();
            go.AddComponent<ActivatorManager>().Set("_activators", new ActivatorObject[] { GameAssets.ManiacActivator });
            go.AddComponent<RunCooldownController>();
        }
    }
}
