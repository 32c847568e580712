using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using Xunit;

public class FightTests
{
    [Fact]
    public void PlaySlidesTheShipInAndShowsTheMenu()
    {
        Host host = Fresh.Start();
        host.Run("click Play");
        host.Run("wait 2");
        Assert.Equal(0, Fresh.Find<RectTransform>("Ship").anchoredPosition.x);
        Assert.False(Fresh.Find<RectTransform>("StartScreen").gameObject.activeInHierarchy);
        Assert.True(Fresh.Find<RectTransform>("Menu").gameObject.activeInHierarchy);
        Assert.True(Fresh.Find<RectTransform>("Line").gameObject.activeInHierarchy);
    }
}
