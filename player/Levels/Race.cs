// The host's part: the drift race level and the environment of each track of the tracks data, which
// the race loads into it.
using System.Collections.Generic;
using System.IO;
using Impossible.Engine.Json;
using Impossible.Game.Racing;
using Impossible.Graphics;
using Impossible.Graphics.Cameras;
using Impossible.Input;
using Impossible.Simulation.Vehicles.Effects;
using UnityEngine;

namespace Player
{
    public static partial class Levels
    {
        // The lanes of the two start places, and the clipping points a lap has (two a turn).
        const float Lane = 4f;
        const int ClipsPerLap = 4;
        // A car's origin, where the drift anchor holds it, is at the ground: the drift lines run there.
        const float Ride = 0f;
        // How far a drift turn's trigger reaches.
        const float TurnLength = 25f;
        // Where the race's screen furniture (HUD, pedals) is kept, well away from the track.
        static readonly Vector3 Overlay = new Vector3(0f, -1000f, 0f);

        static partial void RegisterRace()
        {
            Host.RegisterLevel("Drift Race", BuildRace);
            // The build's environments, one for each track the game ships (read from the shipped data, as a
            // first run on Android has not copied it out of the package yet).
            var tracks = JsonMapper.ToObject<List<TrackInfo>>(File.ReadAllText(Path.Combine(dataFolder, "tracks.json")));
            for (int i = 0; i < tracks.Count; i++)
            {
                string name = tracks[i].name;
                bool mirrored = i % 2 == 1;
                Host.RegisterLevel(name, () => BuildTrack(name, mirrored));
            }
        }

        /// <summary>The race (two laps), its cameras, HUD, lap result views, loading view, pause menu and pedals; the track comes from the race settings.</summary>
        static void BuildRace()
        {
            var race = new GameObject("Race").AddComponent<MITETORDriftRace>();
            race.lapCount = 2;
            race.styleScorePointMax = 10;
            race.speedScorePointMax = 10;
            race.angleScorePointMax = 10;
            race.angleScoreEntryBoost = 2;
            race.clipScorePointMax = 10;
            race.clipScoreDistMax = 4;
            race.startLightsEnabled = true;
            race.startBeeps = new[] { new AudioClip { name = "Beep" }, new AudioClip { name = "Beep" }, new AudioClip { name = "Go" } };
            race.camera = Camera();
            race.camera.gameObject.AddComponent<SmoothFollowController>();

            // The HUD and the pedals are seen by a camera of their own.
            var overlay = Camera();
            overlay.name = "HUD Camera";
            overlay.orthographic = true;
            overlay.transform.position = Overlay + new Vector3(0f, 0f, -10f);
            overlay.gameObject.AddComponent<MITETORScreenScaler>();

            var hud = new GameObject("HUD");
            hud.transform.position = Overlay;
            hud.AddComponent<AudioSource>();
            var drift = hud.AddComponent<MITETORDriftHUD>();
            drift.speedometerGraphic = RacePart(hud, "Speedometer", new Vector3(-5f, 3f, 0f)).transform;
            drift.speedGraphic = RacePart(hud, "Speed Needle", new Vector3(-5f, 3f, 0f)).transform;
            drift.angleGraphic = RacePart(hud, "Angle Needle", new Vector3(5f, 3f, 0f)).transform;
            drift.clipsGraphic = RacePart(hud, "Clips", new Vector3(0f, 3f, 0f)).transform;
            drift.speedScoreLabel = HudLabel(hud, "Speed Score", new Vector3(-5f, 2f, 0f));
            drift.angleScoreLabel = HudLabel(hud, "Angle Score", new Vector3(5f, 2f, 0f));
            drift.styleScoreLabel = HudLabel(hud, "Style Score", new Vector3(0f, 4f, 0f));
            drift.clipsScoreLabel = HudLabel(hud, "Clips Score", new Vector3(0f, 2f, 0f));
            race.hud = hud;

            race.lapResultsViews = new[] { LapView("P1"), LapView("P2") };
            race.loadingView = new GameObject("Loading");
            race.loadingView.AddComponent<GUIText2>().text = "Loading...";

            var pause = new GameObject("Pause");
            pause.AddComponent<NOSHUDPause>();
            var menu = pause.AddComponent<NOSHUDPauseMenu>();
            menu.skin = ScriptableObject.CreateInstance<GUISkin>();
            menu.enabled = false;

            var skidmarks = new GameObject("Skidmarks");
            skidmarks.AddComponent<MeshRenderer>();
            skidmarks.AddComponent<SkidmarksManager>();

            var controls = new GameObject("Controls").AddComponent<MITETORControls>();
            controls.pedalOffset = 6f;
            controls.throttle = Pedal(controls, "Throttle");
            controls.brake = Pedal(controls, "Brake");
            controls.throttleGraphic = controls.throttle.transform;
            controls.brakeGraphic = controls.brake.transform;
        }

        /// <summary>A lap result view (hidden until a lap ends): its labels, and one row of clipping scores.</summary>
        static MITETORRaceResultView LapView(string prefix)
        {
            var go = new GameObject(prefix + " Lap Results");
            var view = go.AddComponent<MITETORRaceResultView>();
            view.playerNameLabel = RaceText(go, prefix + " Name", "");
            view.trackNameLabel = RaceText(go, prefix + " Track", "");
            view.speedLabel = RaceText(go, prefix + " Speed", "");
            view.angleLabel = RaceText(go, prefix + " Angle", "");
            view.styleLabel = RaceText(go, prefix + " Style", "");
            view.totalTextLabel = RaceText(go, prefix + " Total Text", "Total");
            view.totalLabel = RaceText(go, prefix + " Total", "");
            var row = new MITETORRaceResultView.ClippingRoundInfo();
            row.roundLabel = RaceText(go, prefix + " Round", "");
            row.clipLabels = new GUIText2[ClipsPerLap];
            for (int i = 0; i < ClipsPerLap; i++) row.clipLabels[i] = RaceText(go, prefix + " Clip " + (i + 1), "");
            row.totalLabel = RaceText(go, prefix + " Clips", "");
            view.clippingRoundInfos = new[] { row };
            go.SetActiveRecursively(false);
            return view;
        }

        static GUIText2 RaceText(GameObject parent, string name, string text)
        {
            var go = new GameObject(name);
            go.transform.parent = parent.transform;
            var label = go.AddComponent<GUIText2>();
            label.text = text;
            return label;
        }

        static TextMesh HudLabel(GameObject parent, string name, Vector3 position)
        {
            var mesh = RacePart(parent, name, position).AddComponent<TextMesh>();
            mesh.text = "0";
            return mesh;
        }

        /// <summary>A pedal in the lower corner of the HUD camera's view: a touchpad on a box.</summary>
        static Touchpad Pedal(MITETORControls controls, string name)
        {
            var pedal = RacePart(controls.gameObject, name, Overlay + new Vector3(0f, -3.5f, 0f));
            pedal.AddComponent<BoxCollider>().size = new Vector3(2.5f, 2.5f, 1f);
            return pedal.AddComponent<Touchpad>();
        }

        /// <summary>A drawn object (a renderer) under parent, at a world position.</summary>
        static GameObject RacePart(GameObject parent, string name, Vector3 position)
        {
            var go = new GameObject(name);
            go.transform.parent = parent.transform;
            go.transform.position = position;
            go.AddComponent<MeshRenderer>();
            return go;
        }

        /// <summary>
        /// A straight run along +z: the start places side by side, the start lights, two drift turns
        /// (left then right; mirrored swaps them), the finish across the whole ground at 117 m, the AI
        /// pathways on the two lanes. The turns are short, and close to each other and to the finish,
        /// so a car that leaves a drift a little crooked still runs through to the finish.
        /// </summary>
        static void BuildTrack(string name, bool mirrored)
        {
            var root = new GameObject(name);
            var track = root.AddComponent<MITETORDriftTrack>();
            TrackBox(root, "Ground", new Vector3(0f, -0.5f, 400f), new Vector3(400f, 1f, 1200f), false);
            track.startPlaces = new[] { TrackPoint(root, "Start Place 1", -Lane, Ride, 0f), TrackPoint(root, "Start Place 2", Lane, Ride, 0f) };
            track.startLights = new Renderer[3];
            track.startLightOffTextures = new Texture[3];
            track.startLightOnTextures = new Texture[3];
            for (int i = 0; i < 3; i++)
            {
                track.startLights[i] = RacePart(root, "Start Light " + (i + 1), new Vector3(2f * i - 2f, 6f, 20f)).renderer;
                track.startLightOffTextures[i] = new Texture2D(1, 1) { name = "Light Off" };
                track.startLightOnTextures[i] = new Texture2D(1, 1) { name = i < 2 ? "Light Red" : "Light Green" };
            }
            track.aiPathway1 = AIPathway(root, "AI Pathway 1", -Lane);
            track.aiPathway2 = AIPathway(root, "AI Pathway 2", Lane);
            var left = MITETORDriftTurn.Direction.Left;
            var right = MITETORDriftTurn.Direction.Right;
            DriftTurn(root, "Turn 1", 40f, mirrored ? right : left);
            DriftTurn(root, "Turn 2", 80f, mirrored ? left : right);
            TrackBox(root, "Finish", new Vector3(0f, 2f, 117f), new Vector3(400f, 4f, 2f), true).AddComponent<MITETORDriftFinish>();
        }

        /// <summary>A drift turn from z: its trigger, a straight drift line on each lane, and two clipping points on the centre line.</summary>
        static void DriftTurn(GameObject root, string name, float z, MITETORDriftTurn.Direction direction)
        {
            var turn = TrackBox(root, name, new Vector3(0f, 1f, z + TurnLength / 2f), new Vector3(24f, 4f, TurnLength), true).AddComponent<MITETORDriftTurn>();
            turn.direction = direction;
            turn.minimumSpeed = 15f;
            turn.maximumSpeed = 120f;
            foreach (float x in new[] { -Lane, Lane })
                turn.gameObject.AddComponent<iTweenPath>().nodes = new List<Vector3> { new Vector3(x, Ride, z - 5f), new Vector3(x, Ride, z + TurnLength / 2f), new Vector3(x, Ride, z + TurnLength + 5f) };
            turn.clippingPoints = new[] { TrackPoint(turn.gameObject, "Clip 1", 0f, Ride, z + TurnLength / 3f), TrackPoint(turn.gameObject, "Clip 2", 0f, Ride, z + TurnLength * 2f / 3f) };
        }

        static List<Transform> AIPathway(GameObject root, string name, float x)
        {
            var waypoints = new List<Transform>();
            for (int i = 0; i < 6; i++) waypoints.Add(TrackPoint(root, name + " " + (i + 1), x, Ride, 100f * i));
            return waypoints;
        }

        static Transform TrackPoint(GameObject parent, string name, float x, float y, float z)
        {
            var point = new GameObject(name).transform;
            point.parent = parent.transform;
            point.position = new Vector3(x, y, z);
            return point;
        }

        static GameObject TrackBox(GameObject root, string name, Vector3 centre, Vector3 size, bool trigger)
        {
            var box = TrackPoint(root, name, centre.x, centre.y, centre.z).gameObject;
            var collider = box.AddComponent<BoxCollider>();
            collider.size = size;
            collider.isTrigger = trigger;
            return box;
        }
    }
}
