namespace DalroDex.Core.Entity;

/// <summary>
/// Answer of POST /UserAuth/signup; Result holds the new user's id.
/// </summary>
public class NewUserResponse : APIResponse<PelvetoUser>
{
}
