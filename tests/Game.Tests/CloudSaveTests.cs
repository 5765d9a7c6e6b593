using System;
using Facebook.Unity;
using Xunit;

/// <summary>Cloud saves through the web service stand-in, logged in to Facebook, as the settings screen's buttons start them.</summary>
[Collection(World.Collection)]
public class CloudSaveTests : IDisposable
{
    readonly WebServiceStandIn _service = new WebServiceStandIn();

    public CloudSaveTests()
    {
        World.Start();
        Environment.SetEnvironmentVariable("WWW_HOST_MAP", _service.hostMap);
        FB.LogInWithReadPermissions(null, null);
    }

    public void Dispose()
    {
        FB.LogOut();
        _service.Dispose();
    }

    static ConfirmLayout_CloudSave Dialog { get { return World.Dialog<ConfirmLayout_CloudSave>(); } }

    static string Ask(System.Collections.IEnumerator cloudRoutine)
    {
        ConfirmUIManager.instance.Close();
        Assert.True(World.Run(cloudRoutine));
        Assert.True(ConfirmUIManager.instance.gameObject.activeInHierarchy, "no dialog: " + World.shownTexts);
        return Dialog.textTitle.text;
    }

    /// <summary>Saving over a cloud with more BioBits, or loading over a device with more, asks with the warning dialog; otherwise the plain one.</summary>
    [Fact]
    public void TheWarningDialogAsksWhenTheOverwrittenSideIsBetter()
    {
        PlayerManager.instance.totalBioBits = 5000;
        Assert.Equal("Save to Cloud?", Ask(SaveManager.instance.SaveToCloudRoutine()));
        World.Tap(Dialog.btnConfirmYes);
        Assert.True(World.RunUntil(() => World.log.Contains("Saved to Cloud")));

        PlayerManager.instance.totalBioBits = 1000;
        Assert.Equal("Confirm save to Cloud?", Ask(SaveManager.instance.SaveToCloudRoutine()));
        Assert.Equal("Recover Cloud data?", Ask(SaveManager.instance.LoadFromCloudRoutine()));
        World.Tap(Dialog.btnConfirmYes);
        Assert.Equal(5000, PlayerManager.instance.totalBioBits);

        PlayerManager.instance.totalBioBits = 9000;
        Assert.Equal("Confirm recover Cloud data?", Ask(SaveManager.instance.LoadFromCloudRoutine()));
        World.Tap(Dialog.btnConfirmNo);
        Assert.Equal(9000, PlayerManager.instance.totalBioBits);
    }
}
