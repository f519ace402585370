using CodeStage.AntiCheat.Examples;
using UnityEngine;
using Xunit;

public class ExampleTests : GameTest
{
    [Fact]
    public void FpsLabelShowsFrameTimeAndRate()
    {
        EnterGame();
        Run(1);
        // After a second of frames, the last label drawn must have the form "16.7 ms (60 fps)":
        // milliseconds with one decimal, then whole frames per second.
        Assert.Matches(@"^\d+\.\d ms \(\d+ fps\)$", GUI.lastLabel);
    }

    [Fact]
    public void AmaroidCallsReachTheNativeHelperWithTheirArguments()
    {
        Amaroid.setTags("birds", "fish", "sea");
        Amaroid.trackView("menu");
        Amaroid.trackEvent("IAP", 5, "purchase", "fishpack1");

        Assert.Contains("Android: net.jhoobin.wrapper.UnityHelper.setTags(birds, fish, sea)", Log);
        Assert.Contains(Log, line => line.StartsWith("Android: net.jhoobin.wrapper.UnityHelper.trackView(")
            && line.Contains("getApplicationContext") && line.EndsWith(", menu)"));
        // The long argument 5 is logged boxed as java.lang.Long(5), and trackView's first argument
        // shows as a getApplicationContext call.
        Assert.Contains(Log, line => line.Contains("UnityHelper.trackEvent(") && line.EndsWith("IAP, java.lang.Long(5), purchase, fishpack1)"));
    }

    [Fact]
    public void RotatorTurnsItsObjectAroundY()
    {
        Launch();
        Application.LoadLevel("examples");
        Frame();
        ActRotatorExample rotator = Find<ActRotatorExample>();
        rotator.speed = 10;
        Run(2);
        // With speed 10 and two seconds of frames, the Y angle should reach 10 × 2 = 20 degrees;
        // the half-degree window leaves room for frame steps, and X must stay at 0.
        Assert.InRange(rotator.transform.eulerAngles.y, 19.5f, 20.5f);
        Assert.Equal(0, rotator.transform.eulerAngles.x);
    }

    [Fact]
    public void PoolGivesInactiveObjectsAndGrowsUpToItsMaximum()
    {
        GameObject prefab = new GameObject("Prefab");
        prefab.SetActive(false);
        Transform parent = new GameObject("Parent").transform;
        Assert.True(ObjectPoolingManager.Instance.CreatePool("things", new[] { prefab }, parent, 2, 3, true));
        Assert.False(ObjectPoolingManager.Instance.CreatePool("things", new[] { prefab }, parent, 5, 5, true));

        for (int i = 0; i < 3; i++)
        {
            GameObject thing = ObjectPoolingManager.Instance.GetObject("things");
            Assert.False(thing.activeSelf);
            Assert.Equal(parent, thing.transform.parent);
            thing.SetActive(true);
        }
        // Three objects come out, and a fourth request gives null while all three are active, so
        // this pool stops at three.
        Assert.Null(ObjectPoolingManager.Instance.GetObject("things"));
        parent.GetChild(0).gameObject.SetActive(false);
        // Deactivating the first child makes it available again, and the next request returns that
        // same object.
        Assert.Same(parent.GetChild(0).gameObject, ObjectPoolingManager.Instance.GetObject("things"));
    }
}
