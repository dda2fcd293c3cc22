/*
 * Shows a popup, one at a time, for each objective event reported by the completed-objective
 * service. A coroutine started in Awake loops forever. On each pass it drains progress objectives,
 * then created ones, then completed ones, and each kind uses its own prefab. Every popup is
 * parented under objectiveArea. The area scales up over 0.4 seconds and the popup stays for 3.6
 * more before it is destroyed.
 */
using System;
using System.Collections;
using Objectives;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
    public class ObjectiveFeedback : MonoBehaviour
    {
        [SerializeField] private GameObject objectiveCompletedPrefab;
        [SerializeField] private GameObject objectiveClaimedPrefab;
        [SerializeField] private GameObject objectiveProgressPrefab;
        [SerializeField] private Transform objectiveArea;

        private CompletedObjectiveService serv;

        private void Awake()
        {
            serv = ServiceLocator.Instance.Get<CompletedObjectiveService>();

            StartCoroutine(MonitorObjectives());
        }

        private IEnumerator MonitorObjectives()
        {
            while (true)
            {
                // Each HandleObjectives call is awaited, so the three kinds never overlap and
                // every kind is fully drained before the next begins.
                yield return StartCoroutine(HandleObjectives(TryGetProgress, objectiveProgressPrefab));

                yield return StartCoroutine(HandleObjectives(serv.TryGetCreated, objectiveClaimedPrefab));

                yield return StartCoroutine(HandleObjectives(serv.TryGetCompleted, objectiveCompletedPrefab));

                yield return null;
            }
        }

        private Objective TryGetProgress()
        {
            // Binds the false argument so the call fits the parameterless Func<Objective> that
            // HandleObjectives expects.
            return serv.TryGetProgress(false);
        }

        private IEnumerator HandleObjectives(Func<Objective> objectiveGetter,
            GameObject prefab)
        {
            Objective o;
            // Keeps fetching until the getter returns null. On null it still waits one frame
            // before the loop condition ends it, so an empty source costs one frame per pass.
            do
            {
                o = objectiveGetter();

                if (o == null)
                {
                    yield return null;
                    continue;
                }

                yield return StartCoroutine(Animate(o, prefab));
            }
            while (o != null);
        }

        private IEnumerator Animate(Objective o,
            GameObject prefab)
        {
            GameObject instance = Instantiate(prefab);
            instance.transform.SetParent(objectiveArea);
            instance.transform.Reset();

            instance.GetComponentInChildren<Objectives.ObjectiveComponent>().SetObjective(o);

            Timer t = new Timer(0.4f);
            // Scales the whole objective area from 1% to full size while the 0.4-second timer
            // runs, shaped by Jordle.
            while (t)
            {
                var lerpVal = UIAnimationUtils.Jordle(t.progress);
                objectiveArea.localScale = Vector3.Lerp(Vector3.one * 0.01f, Vector3.one, lerpVal);
                yield return null;
            }
            // Snaps to exactly full scale, because the last eased frame may stop short of one.
            objectiveArea.localScale = Vector3.one;

            yield return new WaitForSeconds(3.6f);

            Destroy(instance);
        }
    }
}
