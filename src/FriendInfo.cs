/*
 * ------------------------------------------
 * 즐겨찾기 친구 정보 (CMD013)
 * ------------------------------------------
 */
public class FriendInfo
{
	/// <summary>
	/// Public fields only, with no logic; every value is a string except favor.
	/// </summary>
	public string	userCode;
	public string	faceUrl;
	public string	nickName;
	public string	comment;
	public int		favor;
}
