/*
 * Turns the runner into a ragdoll when it dies and drives the end of the run. On RunnerDiedEvent,
 * unless the shield is active, the graphics are detached and stripped of animation.
 * RagdollCreationService then converts them, DeathModelSpawnedEvent announces the ragdoll, and it
 * is tagged with the death reason before the runner object is destroyed. The ending runs on
 * CoroutineService under deathContext, because this object no longer exists: it applies
 * deathTimeScale, plays the death cutscene and raises a LOSE RunnerEndEvent.
 */
using MazeRunner;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

public class RunnerDeath : MonoBehaviour
{
    private const string CUTSCENE_DEATH_NAME = "Cutscene_Death";

    [SerializeField] private MazeMovement.MazeView view;

    private RunnerGraphics graphics;
    private RagdollCreationService ragdollService;
    private CoroutineService coroutineService;

    [SerializeField] private float deathTimeScale = 1;

    /// <summary>
    /// A single key for both the time modifier and the coroutine, so RemoveEndGameCoroutine clears
    /// both together.
    /// </summary>
    private object deathContext = new object();

    protected void Start()
    {
        ragdollService = ServiceLocator.Instance.Get<RagdollCreationService>();
        coroutineService = ServiceLocator.Instance.Get<CoroutineService>();
        graphics = GetComponent<RunnerGraphics>();
    }

    protected void OnEnable()
    {
        ServiceLocator.Instance.Get<GlobalEvents>().Subscribe<RunnerDiedEvent>(HandleOnRunnerDied);
        ServiceLocator.Instance.Get<GlobalEvents>().Subscribe<RunnerEndEvent>(HandleRunnerEnd);
    }

    protected void OnDisable()
    {
        ServiceLocator.Instance.Get<GlobalEvents>().Unsubscribe<RunnerDiedEvent>(HandleOnRunnerDied);
        ServiceLocator.Instance.Get<GlobalEvents>().Unsubscribe<RunnerEndEvent>(HandleRunnerEnd);
    }

    private void HandleRunnerEnd(RunnerEndEvent evt)
    {
        if (evt.triggeredByDebug)
        {
            // A debug-triggered end removes the runner without any ragdoll.
            Destroy(gameObject);
        }
    }

    private void HandleOnRunnerDied(RunnerDiedEvent evt)
    {
        if (ServiceLocator.Instance.Get<ShieldAbility>().AbilityActive)
            return;

        GameObject graphicsGO = graphics.Graphics;
        graphicsGO.SetActive(true);
        graphics.GraphicsAnimation.Stop();
        Destroy(graphics.GraphicsAnimationProperties);
        Destroy(graphics.GraphicsAnimation);
        // Unparenting the graphics root keeps it alive when the runner object is destroyed below.
        graphics.GraphicsRoot.parent = null;
        GameObject ragdoll = ragdollService.TurnIntoRagdoll(graphicsGO);
        ServiceLocator.Instance.Get<GlobalEvents>().Invoke(new DeathModelSpawnedEvent(ragdoll));

        var deathInfo = ragdoll.GetComponent<RunnerDeathInformation>();
        if (deathInfo != null)
        {
            deathInfo.SetCauseOfDeath(evt.reason);
        }

        Destroy(gameObject); //Remove runner
        // Clears any earlier ending sequence before a new one starts under the same context.
        RemoveEndGameCoroutine();
        coroutineService.StartCoroutine(EndGame(), this.deathContext);
    }

    private void RemoveEndGameCoroutine()
    {
        var locator = ServiceLocator.Instance;
        locator.Get<TimeManagerService>().RemoveTimeModifier(deathContext);
        coroutineService.StopContext(deathContext);
    }

    private System.Collections.IEnumerator EndGame()
    {
        var locator = ServiceLocator.Instance;

        locator.Get<TimeManagerService>().AddTimeModifier(deathContext, this.deathTimeScale);

        // Waits for the death cutscene, placed at this transform, to finish before reporting the
        // loss.
        yield return locator.Get<CutsceneRunnerService>().RunCutscene(CUTSCENE_DEATH_NAME, transform);

        locator.Get<GlobalEvents>().Invoke(new RunnerEndEvent(RunnerEndEvent.Result.LOSE));
        // Removes the death time scale once the loss has been reported.
        RemoveEndGameCoroutine();
    }
}
