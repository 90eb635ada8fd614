/// <summary>Indices into PlayerManager.UpgradeLevel, in the order of up_ball, up_beam, up_luck, up_price.</summary>
public enum E_Upgrade
{
	ball = 0,
	event_power = 1,
	drop_item = 2,
	price = 3,
}

public delegate void VideoCallback();
