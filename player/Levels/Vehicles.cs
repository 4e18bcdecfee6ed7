// The host's part: the prefab templates that races load from Resources: each vehicle of the vehicles
// data (Game/data/vehicles.json names one, "370z"), a plain material for each of its paint schemes
// and the drift anchor.
using System.Collections.Generic;
using System.IO;
using Impossible.Engine.Json;
using Impossible.Game.Racing;
using Impossible.Simulation.Vehicles;
using Impossible.Simulation.Vehicles.Effects;
using UnityEngine;

namespace Player
{
    public static partial class Levels
    {
        static partial void RegisterVehicles()
        {
            Host.Build(() =>
            {
                Host.RegisterTemplate("370z", Car370z());
                // The race gives a car's body the paint its seat names: a blank placeholder texture each.
                foreach (var info in JsonMapper.ToObject<List<VehicleInfo>>(File.ReadAllText(Path.Combine(dataFolder, "vehicles.json"))))
                {
                    var paint = new Material(Shader.Find("Diffuse")) { name = info.paintSchemeName };
                    paint.mainTexture = new Texture2D(1, 1) { name = info.paintSchemeName };
                    Host.RegisterTemplate(info.paintSchemeName, paint);
                }
                // What a drift ties the car to (MITETORDriftController): a joint whose drives start
                // slack and are eased in; iTween moves it by its transform, so its body is kinematic.
                var anchor = new GameObject("Drift Anchor");
                anchor.AddComponent<Rigidbody>().isKinematic = true;
                anchor.AddComponent<ConfigurableJoint>();
                Host.RegisterTemplate("Drift Anchor", anchor);
            });
        }

        /// <summary>A rear-driven coupé: body box, engine and six-speed gearbox, four wheels, skid marks.</summary>
        static GameObject Car370z()
        {
            var car = new GameObject("370z");
            car.AddComponent<Rigidbody>().mass = 1500f;
            var body = CarPart(car.transform, "Body", new Vector3(0f, 0.95f, 0f)).gameObject;
            body.tag = "Vehicle Body";
            body.AddComponent<MeshRenderer>();
            body.AddComponent<BoxCollider>().size = new Vector3(1.85f, 0.8f, 4.25f);
            var vehicle = car.AddComponent<Vehicle>();
            vehicle.tractionControl = true;
            vehicle.centerOfMass = CarPart(car.transform, "Center Of Mass", new Vector3(0f, 0.45f, 0.05f));
            vehicle.engine = new Engine { torqueCurve = CurveThrough(1000, 250, 3000, 320, 5200, 366, 7000, 330, 7500, 300) };
            vehicle.drivetrain = new Drivetrain
            {
                gearRatios = CurveThrough(-1, -3.446f, 0, 0, 1, 3.794f, 2, 2.324f, 3, 1.624f, 4, 1.271f, 5, 1.0f, 6, 0.794f),
                finalDriveRatio = 3.692f
            };
            // A tyre 0.245 wide and 0.66 across: the wheels take their radius from its bounds.
            var tyre = new Mesh { vertices = new[] { new Vector3(-0.1225f, -0.33f, -0.33f), new Vector3(0.1225f, 0.33f, 0.33f) } };
            vehicle.frontWheelSet = WheelPair(car.transform, "Front", 0.78f, 1.35f, tyre);
            vehicle.rearWheelSet = WheelPair(car.transform, "Rear", 0.8f, -1.2f, tyre);
            vehicle.rearWheelSet.handbrakeFrictionTorqueMax = 4000f;
            car.AddComponent<Skidmarks>();
            // A matchup sends the car's place to the opponent's copy.
            car.AddComponent<NetworkView>().observed = car.transform;
            return car;
        }

        static WheelSet WheelPair(Transform car, string name, float x, float z, Mesh tyre)
        {
            var set = new WheelSet { stabilizerBar = new StabilizerBar() };
            foreach (var wheel in new[] { set.wheelLeft, set.wheelRight })
            {
                bool left = wheel == set.wheelLeft;
                wheel.control = CarPart(car, name + (left ? " Left Wheel" : " Right Wheel"), new Vector3(left ? -x : x, 0.45f, z));
                wheel.model = CarPart(wheel.control, "Tyre", Vector3.zero);
                wheel.model.gameObject.AddComponent<MeshFilter>().sharedMesh = tyre;
                wheel.model.gameObject.AddComponent<MeshRenderer>();
                wheel.shockAbsorber = new ShockAbsorber();
            }
            return set;
        }

        static Transform CarPart(Transform parent, string name, Vector3 position)
        {
            var child = new GameObject(name).transform;
            child.parent = parent;
            child.localPosition = position;
            return child;
        }

        /// <summary>A curve through the (time, value) pairs.</summary>
        static AnimationCurve CurveThrough(params float[] pairs)
        {
            var keys = new Keyframe[pairs.Length / 2];
            for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(pairs[2 * i], pairs[2 * i + 1]);
            return new AnimationCurve(keys);
        }
    }
}
