/*
 * Each test builds a bare GameObject with Make, which calls Play.Empty first, attaches the
 * component under test and drives it with EngineHost.Run or EngineHost.Frame, or calls its private
 * Unity messages through Call. The last two tests build no GameObject: they use MaterialFactory
 * and the static Prefs and TsTools helpers directly after Play.Empty.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

// The vehicle and post-processing helpers run on objects that each test makes, as a scene of theirs would hold; then the saved values and formats.
public class HelperTests
{
    static GameObject Make(params Type[] components)
    {
        Play.Empty();
        return new GameObject("Object", components);
    }

    static void Call(object target, string method)
    {
        // Finds only non-public instance methods; a wrong name or a public method makes GetMethod
        // return null and Invoke throw NullReferenceException. The method runs directly, outside
        // any render pass.
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
    }

    [Fact]
    public void MirrorFlipsAndRendersOnlyWhileTheCarIsControlled()
    {
        GameObject car = Make(typeof(RCC_CarControllerV3));
        var mirror = new GameObject("Mirror", typeof(Camera));
        mirror.transform.SetParent(car.transform);
        mirror.AddComponent<RCC_Mirror>();
        EngineHost.Run(0.1f);
        // A -1 at [0,0] of the projection matrix mirrors the image horizontally; the camera
        // renders while the car is controllable and is off one frame after canControl goes false.
        Assert.Equal(-1f, mirror.GetComponent<Camera>().projectionMatrix[0, 0]);
        Assert.True(mirror.GetComponent<Camera>().enabled);
        car.GetComponent<RCC_CarControllerV3>().canControl = false;
        EngineHost.Frame(0.1f);
        Assert.False(mirror.GetComponent<Camera>().enabled);
        // invertCulling must be on for the mirror's render and off again after it, because a
        // mirrored projection reverses triangle winding.
        Call(mirror.GetComponent<RCC_Mirror>(), "OnPreRender");
        Assert.True(GL.invertCulling);
        Call(mirror.GetComponent<RCC_Mirror>(), "OnPostRender");
        Assert.False(GL.invertCulling);
    }

    [Fact]
    public void HoodCameraTurnsInterpolationOffForOnePhysicsStep()
    {
        GameObject hood = Make(typeof(Rigidbody), typeof(RCC_HoodCamera));
        var body = hood.GetComponent<Rigidbody>();
        body.interpolation = RigidbodyInterpolation.Interpolate;
        // The first 0.02 s frame finds interpolation off and the next has it restored; FixShake
        // repeats the one-step switch.
        EngineHost.Frame(0.02f);
        Assert.Equal(RigidbodyInterpolation.None, body.interpolation);
        EngineHost.Frame(0.02f);
        Assert.Equal(RigidbodyInterpolation.Interpolate, body.interpolation);
        hood.GetComponent<RCC_HoodCamera>().FixShake();
        EngineHost.Frame(0.02f);
        Assert.Equal(RigidbodyInterpolation.None, body.interpolation);
    }

    [Fact]
    public void AudioSourcesGoUnderOneFolderAndLiveForTheirClip()
    {
        GameObject car = Make();
        // A clip length of 1 is why the horn object is gone after 1.2 s, while the looping engine
        // source with no clip survives; == null uses Unity's destroyed-object equality.
        var clip = new AudioClip { length = 1 };
        AudioSource horn = RCC_CreateAudioSource.NewAudioSource(car, "Horn", 0, 0, 0.5f, clip, false, true, true);
        AudioSource engine = RCC_CreateAudioSource.NewAudioSource(car, "Engine", 5, 50, 1, null, true, false, false);
        Transform folder = car.transform.Find("All Audio Sources");
        // A count of 2 shows the second call reused the folder the first created instead of adding
        // another.
        Assert.Equal(2, folder.childCount);
        Assert.Equal(folder, horn.transform.parent);
        Assert.Equal(0f, horn.spatialBlend);
        Assert.Equal(1f, engine.spatialBlend);
        Assert.True(horn.isPlaying && horn.playOnAwake && !engine.playOnAwake && engine.loop);
        Assert.Equal(0.5f, horn.volume);
        RCC_CreateAudioSource.NewHighPassFilter(horn, 2000, 3);
        // A null source must be ignored without throwing; the horn's filter keeps cutoff 2000 and
        // resonance 3.
        RCC_CreateAudioSource.NewHighPassFilter(null, 2000, 3);
        Assert.Equal(2000f, horn.GetComponent<AudioHighPassFilter>().cutoffFrequency);
        Assert.Equal(3f, horn.GetComponent<AudioHighPassFilter>().highpassResonanceQ);
        EngineHost.Run(1.2f);
        Assert.True(horn == null);
        Assert.True(engine != null);
    }

    [Fact]
    public void BoundsCenterLeavesTrailsAndParticlesOut()
    {
        GameObject car = Make(typeof(MeshRenderer));
        Assert.Equal(Vector3.zero, RCC_GetBounds.GetBoundsCenter(car.transform));
        car.GetComponent<MeshRenderer>().bounds = new Bounds(new Vector3(0, 0, 0), Vector3.one * 2);
        foreach (Type t in new[] { typeof(MeshRenderer), typeof(TrailRenderer), typeof(ParticleSystemRenderer) })
        {
            var part = new GameObject("Part", t);
            part.transform.SetParent(car.transform);
            part.GetComponent<Renderer>().bounds = new Bounds(t == typeof(MeshRenderer) ? new Vector3(4, 0, 0) : new Vector3(100, 0, 0), Vector3.one * 2);
        }
        // Only mesh renderers count: the body spans -1..1 on x and the child mesh 3..5, so the
        // union is -1..5 with center 2; including the trail and particle renderers at x = 100
        // would move it to 50.
        Assert.Equal(new Vector3(2, 0, 0), RCC_GetBounds.GetBoundsCenter(car.transform));
    }

    [Fact]
    public void ArrowKeysSpinTheWheelAndTheMotionAmountIsClamped()
    {
        GameObject wheel = Make(typeof(Rigidbody), typeof(MeshRenderer));
        var demo = wheel.AddComponent<ExampleWheelController>();
        demo.acceleration = 30;
        demo.motionVectorRenderer = wheel.GetComponent<MeshRenderer>();
        int id = Shader.PropertyToID("_MotionAmount");
        // UpArrow held for 0.2 s leaves the motion amount between 0.01 and 0.24 with a spin about
        // x of -100 times it; 3 s more caps it at 0.25 with max angular velocity 100. Keys are
        // cleared before DownArrow so both are never held, and 6 s reaches -0.25.
        EngineHost.Keys.Add(KeyCode.UpArrow);
        EngineHost.Run(0.2f);
        float amount = wheel.GetComponent<MeshRenderer>().material.GetFloat(id);
        Assert.InRange(amount, 0.01f, 0.24f);
        Assert.Equal(-amount * 100, wheel.GetComponent<Rigidbody>().angularVelocity.x, 0.5);
        EngineHost.Run(3);
        Assert.Equal(100f, wheel.GetComponent<Rigidbody>().maxAngularVelocity);
        Assert.Equal(0.25f, wheel.GetComponent<MeshRenderer>().material.GetFloat(id));
        EngineHost.Keys.Clear();
        EngineHost.Keys.Add(KeyCode.DownArrow);
        EngineHost.Run(6);
        Assert.Equal(-0.25f, wheel.GetComponent<MeshRenderer>().material.GetFloat(id));
    }

    [Fact]
    public void MaterialFactoryKeepsOneMaterialAShaderUntilDisposed()
    {
        Play.Empty();
        var factory = new MaterialFactory();
        // Names take the shader's last path segment after "PostFX - ", e.g. Legacy Shaders/Diffuse
        // gives PostFX - Diffuse; a repeated shader returns the same DontSave instance, and an
        // unknown one throws ArgumentException.
        Material diffuse = factory.Get("Legacy Shaders/Diffuse");
        Assert.Equal("PostFX - Diffuse", diffuse.name);
        Assert.Equal("PostFX - Standard", factory.Get("Standard").name);
        Assert.Same(diffuse, factory.Get("Legacy Shaders/Diffuse"));
        Assert.Equal(HideFlags.DontSave, diffuse.hideFlags);
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Missing"));
        // Dispose destroys the cached materials by the next frame, and a later Get for the same
        // shader makes a fresh one.
        factory.Dispose();
        EngineHost.Frame(0.1f);
        Assert.True(diffuse == null);
        Assert.NotSame(diffuse, factory.Get("Legacy Shaders/Diffuse"));
    }

    [Fact]
    public void PrefsDefaultsPerTruckKeysAndFormats()
    {
        Play.Empty();
        Assert.Equal("Guest", Prefs.Player);
        Assert.Equal(1, Prefs.Level);
        Assert.True(Prefs.FirstRun && Prefs.member);
        Assert.Equal(1.5f, Prefs.Resolution);
        Assert.Equal(2, Prefs.Controller);
        Assert.Equal(1f, Prefs.Job.Reward);
        Assert.Null(Prefs.PreviousMap);
        // TruckDamage is kept per truck: 0.5 written for the current truck is not seen after
        // switching to Volvo, which reads the default 1.
        Prefs.TruckDamage = 0.5f;
        Prefs.CurrentTruck = "Volvo";
        Assert.Equal(1f, Prefs.TruckDamage);
        Assert.False(Prefs.GetTruckBought("Volvo"));
        Prefs.SetTruckBought("Volvo");
        Assert.True(Prefs.GetTruckBought("Volvo"));
        Prefs.PostEffects = true;
        Assert.True(Prefs.PostEffects);
        // PostEffects reads this raw key: after "Yes" is stored under it, the property reads
        // false.
        PlayerPrefs.SetString("seklsln34x44", "Yes");
        Assert.False(Prefs.PostEffects);
        Prefs.Level = 5;
        // Level 5 needs 1800 XP for the next level; MenuTests pins 1000 at level 1 and 1400 at
        // level 3.
        Assert.Equal(1800, Prefs.XpToLevelUp);
        // MoneyStr rounds to whole euros unless asked for cents, so 1234.5 gives € 1,235 or €
        // 1,234.50, while zero prints as € 0,00 without the flag; NumberStr shows the same zero
        // and grouping with no symbol.
        Assert.Equal("€ 0,00", TsTools.MoneyStr(0));
        Assert.Equal("€ 1,235", 1234.5f.MoneyStr());
        Assert.Equal("€ 1,234.50", 1234.5f.MoneyStr(true));
        Assert.Equal("0,00", TsTools.NumberStr(0));
        Assert.Equal("1,500", TsTools.NumberStr(1500));
    }
}
