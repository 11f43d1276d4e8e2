using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

public class AnimationCacheManager : SingletonBehavior<AnimationCacheManager>
{
    private const int NumAnimationsToCache = 0;

    private Dictionary<FightingClass, RuntimeAnimatorController> animationControllers = new Dictionary<FightingClass, RuntimeAnimatorController>();
    public bool IsDoneLoading = false;

    /// <summary>
    /// Marks loading as done right after base initialization, without running StartLoading, so
    /// controllers are only loaded on request.
    /// </summary>
    protected override void InitializeInternal()
    {
        base.InitializeInternal();
        IsDoneLoading = true;
    }

    IEnumerator StartLoading(System.Action onComplete = null)
    {
        var classes = (FightingClass[])System.Enum.GetValues(typeof(FightingClass));
        foreach (var classType in classes)
        {
            yield return LoadAnimationAsset(classType);
        }

        IsDoneLoading = true;
        if(onComplete != null)
            onComplete();
    }


    IEnumerator LoadAnimationAsset(FightingClass classType)
    {
        var animationsFile = PartsManager.Instance.FightingClassList.GetFightingClassAnimationsFile(classType);

        // Passed through Retrieve as the context argument and handed back to the callback, which
        // reads the class and stops the timer from it.
        var scopeTemp = new AssetManagerScopeFix()
        {
            ClassType = classType,
            watch = Stopwatch.StartNew()
        };

        bool isDone = false;
        AssetManager.Instance.Retrieve<RuntimeAnimatorController>(IOUtil.PathCombine("Animations", string.Format("Full/{0}", animationsFile)),
            (rac, context) =>
            {
                if (rac == null)
                {
                    UnityEngine.Debug.LogError("Failed to load animation bundle");
                }
                var scope = context as AssetManagerScopeFix;
                scope.watch.Stop();
                // Seconds and Milliseconds are components of the TimeSpan, not totals, so a load
                // of 1.25 s logs as 1 seconds and 250 milliseconds.
                UnityEngine.Debug.Log(string.Format("It took {0} seconds and {1} milliseconds to load {2} animation.",
                    scope.watch.Elapsed.Seconds, scope.watch.Elapsed.Milliseconds, scope.ClassType));
                if (rac != null)
                    animationControllers[scope.ClassType] = rac;

                // Set whether or not the load succeeded, so the WaitUntil below ends as soon as
                // the callback has run.
                isDone = true;
                AssetManager.Instance.AssetCleanup();
            }, scopeTemp);
        yield return new WaitUntil(()=>isDone);
    }
    public class AssetManagerScopeFix
    {
        public FightingClass ClassType;
        public Stopwatch watch;
    }

    public void GetController(FightingClass fightingClass, System.Action<RuntimeAnimatorController> onReady)
    {
        StartCoroutine(getController(fightingClass, onReady));
    }

    internal IEnumerator getController(FightingClass fightingClass, System.Action<RuntimeAnimatorController> onReady)
    {
        if (animationControllers.ContainsKey(fightingClass) == false)
        {
            // Count is never below zero, so with NumAnimationsToCache at 0 every miss clears the
            // dictionary. For example, holding the controller for one class and asking for another
            // drops the first, so at most one controller stays stored.
            if(animationControllers.Count >= NumAnimationsToCache)
            {
                animationControllers.Clear();
            }
            yield return StartCoroutine(LoadAnimationAsset(fightingClass));
            RuntimeAnimatorController controller;
            animationControllers.TryGetValue(fightingClass, out controller);
            onReady(controller);
        }
        else
        {
            onReady(animationControllers[fightingClass]);
        }
    }
}
