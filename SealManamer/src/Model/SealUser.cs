/*
 * Plain pair of string properties, CorpName and Pwd, without behaviour.
 */
namespace SealManamer.Model
{
    public class SealUser
    {
        public string CorpName { get; set; }

        public string Pwd { get; set; }
    }
}
