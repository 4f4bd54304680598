/*
 * Adapts SoftDog to the DataProviderBase contract: InitDataSource opens the key with the password
 * given as the first input, GetData reads the four fields, and SetData writes them. Passwords pass
 * through an encoded form: SetData turns each into UTF-16 bytes, runs SourceEncrypt and
 * Base64-encodes the result before handing it to SoftDog, and GetData undoes the Base64,
 * SourceDecrypt and UTF-16 steps on what SoftDog returns.
 */
using System.Text;
using PritaVex.Ghostc.Reversible;
using System;

namespace Softdog
{
    /// <summary>
    /// 密码管家的数据提供范例
    /// </summary>
    public sealed class SoftdogDataProvider : DataProviderBase<SoftDogModel>
    {
        private SoftDog softdog;
        public SoftdogDataProvider()
        {
            softdog = new SoftDog();
        }
        public override void InitDataSource(params object[] inputs)
        {
            // inputs[0] must exist and be non-null; its ToString becomes the password SoftDog
            // keeps for every later call.
            if (!softdog.Init(inputs[0].ToString()))
            {
                throw new Exception("密码管家连接失败");
            }
        }
        public override SoftDogModel GetData()
        {
            SoftDogModel item = new SoftDogModel();
            item.CorpId = softdog.GetCorporationId();
            item.CorpName = softdog.GetCorporationName();
            string fixedPWD = softdog.GetPassword();
            // A failed read yields an empty string, which decodes to zero bytes and so to an empty
            // password.
            byte[] byts = Convert.FromBase64String(fixedPWD);
            //解密固定密码
            BytesConfusion.SourceDecrypt(byts);
            fixedPWD = System.Text.Encoding.Unicode.GetString(byts);
            item.FixedPassword = fixedPWD;
            string variablePWD = softdog.GetSoftPassword();
            byts = Convert.FromBase64String(variablePWD);
            //解密可变密码
            BytesConfusion.SourceDecrypt(byts);
            variablePWD = System.Text.Encoding.Unicode.GetString(byts);
            item.VariablePassword = variablePWD;
            return item;
        }
        public override void SetData(SoftDogModel model)
        {
            //加密固定密码
            string result = model.FixedPassword;
            byte[] restbyte = Encoding.Unicode.GetBytes(result);
            BytesConfusion.SourceEncrypt(restbyte);
            result = Convert.ToBase64String(restbyte);
            //加密可变密码
            string passowrd = model.VariablePassword;
            byte[] psd = Encoding.Unicode.GetBytes(passowrd);
            BytesConfusion.SourceEncrypt(psd);
            passowrd = Convert.ToBase64String(psd);
            // Write stores the id, name and encrypted fixed password; Password then stores the
            // encrypted variable password against that fixed password.
            bool status = softdog.Write(model.CorpId, model.CorpName, result) && softdog.Password(result, passowrd);
            // Password is skipped when Write returns false, and a false from either call raises
            // the same exception.
            if (!status)
            {
                throw new Exception("密码管家连接失败，请查看密码管家是否正确连接");
            }
        }
        public override void ReleaseDataSource(params object[] inputs)
        {
        }
    }
}
