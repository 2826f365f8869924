namespace DalroDex.Core.Entity;

/// <summary>
/// Answer of POST /UserAuth/signin: the token and the signed-in owner.
/// </summary>
public class UserAuthenticationResponse : APIResponse<UserAuthenticationResponse.SignedInUser>
{
    public class SignedInUser
    {
        public string Token { get; set; }
        public DateTime TokenExpired { get; set; }
        public string Id { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
