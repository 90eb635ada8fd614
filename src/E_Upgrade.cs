/// <summary>Indices into PlayerManager.UpgradeLevel that the game names: up_ball, up_beam, up_luck.</summary>
public enum E_Upgrade
{
	ball = 0,
	event_power = 1,
	drop_item = 2,
}

public delegate void VideoCallback();
