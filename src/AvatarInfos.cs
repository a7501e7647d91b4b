/*
 * Wraps a private map from int keys to AvatarInfo, which the constructor creates empty.
 */
using System.Collections.Generic;

public class AvatarInfos {
	private Dictionary<int,AvatarInfo> infos;
	public AvatarInfos()
	{
		infos = new Dictionary<int, AvatarInfo>();
	}
}
