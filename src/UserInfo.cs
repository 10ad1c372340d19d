/*
 * ------------------------------------------
 * 로그인한 사용자 정보 (CMD001)
 * ------------------------------------------
 */
public class UserInfo
{
	/// <summary>
	/// String fields start empty rather than null.
	/// </summary>
	public int		userCode;
	public string	nickName = string.Empty;
	public int		ruby;
	public string	comment = string.Empty;
	public int		favor;							// 친밀도 (friendly)
	public string	profilePhotoUrl = string.Empty;
	public string	hashedEmail = string.Empty;		// 단말 계정 (CMD001 account)
}
