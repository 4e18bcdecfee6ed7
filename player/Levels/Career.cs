// The host's part: the career difficulty and event select screens.
using Impossible.Graphics;
using UnityEngine;

namespace Player
{
    public static partial class Levels
    {
        static partial void RegisterCareer()
        {
            Host.RegisterLevel("UI - Career Start", () => Select<NOSUICareerStartScene>(3, "EASY", "MEDIUM", "HARD"));
            // The event items are the scene's own billboards, one for each event of the saved difficulty.
            Host.RegisterLevel("UI - Career Event Select", () =>
            {
                var career = MITETORCareers.Current;
                var scene = Select<NOSUICareerEventSelectScene>(career.GetEventsByDifficulty(career.currentDifficulty).Count);
                var labels = new GameObject("CareerEvent").transform;
                scene.environmentLabel = CareerLabel(labels, "Environment");
                scene.completeStatusLabel = CareerLabel(labels, "CompleteStatus");
                scene.nameLabel = CareerLabel(labels, "Name");
                scene.resultLabel = CareerLabel(labels, "Result");
                scene.statusLabel = CareerLabel(labels, "Status");
            });
        }

        static GUIText2 CareerLabel(Transform parent, string name)
        {
            var label = Label(name);
            label.transform.parent = parent;
            return label;
        }
    }
}
