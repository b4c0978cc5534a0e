/*
 * Carries an old password and a new password as two settable strings.
 */
namespace AlleLin.Models.ModificaPassword
{
    public class ModificaPssw
    {
        public string oldPassword { get; set; }
        public string newPassword { get; set; }
    }
}
