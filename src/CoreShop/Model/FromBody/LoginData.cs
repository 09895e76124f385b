namespace CoreShop.Model.FromBody
{
    /// <summary>What a login hands back besides the user: the token for the admin back end.</summary>
    public class LoginData
    {
        public string token { get; set; }
    }
}
