using UnityEngine;
using Xunit;

public class MovingPartsTests : EngineTest
{
    [Fact]
    public void AngleChangerTurnsToEachAngleAndBarrelCannotShootWhileTurning()
    {
        Barrel barrel = LevelScene.MakeBarrel("Barrel", 0f, 0f, 0f);
        AngleChanger changer = barrel.gameObject.AddComponent<AngleChanger>();
        changer.m_angles = new[] { new Vector3(0f, 0f, 90f), new Vector3(0f, 0f, 0f) };
        Engine.Step();
        Assert.True(changer.IsRotating);
        Assert.False(barrel.CanShoot());
        Engine.Run(1.1f);
        Assert.False(changer.IsRotating);
        Assert.True(barrel.CanShoot());
        Assert.Equal(new Vector3(-1f, 0f, 0f), barrel.transform.up);
        Engine.Run(2f);
        Assert.Equal(Vector3.up, barrel.transform.up);
    }
}
