/*
 * Stores a company id, company name, fixed password and variable password on the key and reads
 * them back through DSoftdogBase. Each operation creates a fresh DSoftdogBase, opens it with the
 * password kept in PWD and closes it again, so Init must set PWD first. Reads go through
 * ReadContent, which slices the cluster-0 block at fixed offsets into the shared model field and
 * falls back to per-range reads if that throws; writes go through WriteContent with the same
 * layout and the same kind of fallback. Text fields are stored as UTF-16 bytes and passwords as
 * Base64-decoded bytes, each passed through BytesConfusion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PritaVex.Ghostc.Reversible;

namespace Softdog
{
    /// <summary>
    /// The model field is shared state: most public methods rebuild it with ReadContent, change one
    /// field and pass it to WriteContent, so it reflects the key only right after such a read or
    /// write.
    /// </summary>
    public class SoftDog
    {
        /// <summary>
        /// 密码管家的驱动控制对象
        /// </summary>
        DSoftdogBase softDog;

        /// <summary>
        /// 密码管家数据模型
        /// </summary>
        SoftDogModel model;

        /// <summary>
        /// 服务器通信口令
        /// </summary>
        private string PWD = null;

        /// <summary>
        /// 初始化密码管家密码
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        public bool Init(string password)
        {
            try
            {
                // PWD is stored before detection runs, so even a failed check leaves this password
                // in place for later calls; the finally block closes the key whether detection
                // succeeds or throws.
                softDog = new DSoftdogBase();
                //存储该密码
                PWD = password;
                //检测密码管家是否插入
                bool result = softDog.Init(password);
                return result;
            }
            finally
            {
                //请求结束，关闭密码管家
                softDog.SoftDogClose();
            }
        }

        /// <summary>
        /// 物理密码修改
        /// </summary>
        /// <param name="oldpassword"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public bool PhysicsPassword(string oldpassword, string password)
        {
            try
            {
                softDog = new DSoftdogBase();
                // Uses the previously stored password to open the key; PWD takes the new value only
                // once the change succeeded.
                softDog.Init(PWD);
                // SoftDogChangePassword throws when the old password is rejected, so result is
                // true whenever this line completes, and the exception passes out after finally
                // closes the key.
                bool result = softDog.SoftDogChangePassword(oldpassword, password);
                if (result)
                {
                    PWD = password;
                }
                return result;
            }
            finally
            {
                //请求结束，关闭密码管家
                softDog.SoftDogClose();
            }
        }

        /// <summary>
        /// 写入密码管家
        /// </summary>
        /// <param name="CorporationId">公司编号</param>
        /// <param name="CorporationName">公司名称</param>
        /// <param name="Password">固定密码</param>
        /// <returns></returns>
        public bool Write(string CorporationId, string CorporationName, string Password)
        {
            softDog = new DSoftdogBase();
            // Null or empty arguments throw before any key access.
            if (string.IsNullOrEmpty(CorporationId))
            {
                throw new ArgumentNullException("CorporationId");
            }
            if (string.IsNullOrEmpty(CorporationName))
            {
                throw new ArgumentNullException("CorporationName");
            }
            if (string.IsNullOrEmpty(Password))
            {
                throw new ArgumentNullException("Password");
            }
            // VariablePassword starts empty, so writing through here also clears any variable
            // password on the key; WriteContent Base64-decodes FixedPassword, so Password must
            // already be Base64 text, which SetData supplies.
            this.model = new SoftDogModel()
            {
                CorpId = CorporationId,
                CorpName = CorporationName,
                FixedPassword = Password,
                VariablePassword = ""
            };

            return WriteContent(this.model);
        }

        /// <summary>
        /// 安全写入
        /// </summary>
        /// <param name="CorporationId"></param>
        /// <param name="CorporationName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public bool RWrite(string CorporationId, string CorporationName, string password)
        {
            bool result = Write(CorporationId, CorporationName, password);
            return result;
        }

        /// <summary>
        /// 清空密码管家
        /// </summary>
        /// <returns></returns>
        public bool Clear()
        {
            try
            {
                softDog = new DSoftdogBase();
                softDog.Init(PWD);
                this.model = null;
                // The bulk clear throws on failure rather than returning false, which is what
                // sends control to the catch.
                return softDog.Clear();
            }
            catch
            {
                // If the bulk clear throws, the fallback zeroes clusters 0 to 25 one at a time.
                return softDog.Clear(0, 25);
            }
            finally
            {
                //请求结束，关闭密码管家
                softDog.SoftDogClose();
            }
        }

        /// <summary>
        /// 清空密码
        /// </summary>
        /// <returns></returns>
        public bool ClearPassword()
        {
            try
            {
                // The current contents are read first so that WriteContent puts back the same id,
                // name and fixed password with only the variable password emptied.
                ReadContent();
                this.model.VariablePassword = string.Empty;
                softDog = new DSoftdogBase();
                softDog.Init(PWD);
                return WriteContent(this.model);
            }
            finally
            {
                //请求结束，关闭密码管家
                softDog.SoftDogClose();
            }
        }

        /// <summary>
        /// 注销授权接口
        /// </summary>
        /// <returns></returns>
        public bool Cancel()
        {
            try
            {
                softDog = new DSoftdogBase();
                softDog.Init(PWD);
                // Opening and closing the key is all this does; SoftDogClose always returns true,
                // and any error is rethrown as a plain Exception carrying only the message.
                return softDog.SoftDogClose();
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 授权可变密码
        /// </summary>
        /// <param name="PrimitivePassword"></param>原始密码
        /// <param name="Password"></param>可变密码
        /// <returns></returns>
        public bool Password(string PrimitivePassword, string Password)
        {
            try
            {
                this.ReadContent();
                // FixedPassword is the Base64 text that ReadContent produced, so PrimitivePassword
                // must be in that same form; a mismatch returns false without writing anything.
                if (this.model.FixedPassword.Equals(PrimitivePassword))
                {
                    this.model.VariablePassword = Password;
                    return WriteContent(this.model);
                }
                return false;
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 密码变更
        /// </summary>
        /// <param name="OldPassword"></param>
        /// <param name="NewPassword"></param>
        /// <returns></returns>
        public bool ChangePassword(string OldPassword, string NewPassword)
        {
            try
            {
                this.ReadContent();
                // Throws if the variable password is null.
                if (this.model.VariablePassword.Equals(OldPassword))
                {
                    // On a match only the variable password changes; WriteContent Base64-decodes
                    // it, so NewPassword must be valid Base64 text, and a mismatch returns false
                    // without writing.
                    this.model.VariablePassword = NewPassword;
                    return WriteContent(this.model);
                }
                return false;
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 程序授权编号
        /// </summary>
        /// <returns></returns>
        public string GetCorporationId()
        {
            try
            {
                // Any exception from the read ends in an empty string rather than propagating; the
                // three getters below behave the same way.
                ReadContent();
                return this.model.CorpId;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 程序授权公司名称
        /// </summary>
        /// <returns></returns>
        public string GetCorporationName()
        {
            try
            {
                ReadContent();
                return this.model.CorpName;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 获得原始密码
        /// </summary>
        /// <returns></returns>
        public string GetPassword()
        {
            try
            {
                ReadContent();
                // The fixed password comes back as Base64 text of the decrypted bytes, not as
                // readable text; SoftdogDataProvider.GetData decodes it further.
                return this.model.FixedPassword;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 获得密码管家内部密码
        /// </summary>
        /// <returns></returns>
        public string GetSoftPassword()
        {
            try
            {
                ReadContent();
                return this.model.VariablePassword;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 检测软加密狗内部密码是否为空
        /// </summary>
        /// <returns></returns>
        public bool IsPasswordNull()
        {
            try
            {
                ReadContent();
                // Null, empty or whitespace counts as no password, while a failed read returns
                // false, so false means either a password is set or the key could not be read.
                if (string.IsNullOrWhiteSpace(this.model.VariablePassword))
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 读密码管家
        /// </summary>
        /// <returns></returns>
        private void ReadSoftDog()
        {
            try
            {
                // Reads the block as one '|'-separated UTF-16 string, the form WriteSoftDog
                // writes, instead of the fixed-offset layout ReadContent uses.
                softDog = new DSoftdogBase();
                this.model = new SoftDogModel();
                softDog.Init(PWD);
                byte[] myData = softDog.SoftDogReadCluster();
                softDog.SoftDogClose();
                //释放密码管家
                //去掉最后的不需要的元素null
                int count = 0; //有效数据长度
                // The data length is the number of bytes before the first zero byte: a block whose
                // first zero sits at index 40 gives count 40, and a zero at index 0 gives an empty
                // array.
                for (int index = 0; index < myData.Length; index++)
                {
                    //最后的数据是空的，表示已经读到了
                    if (myData[index] != 0)
                    {
                        count++;
                    }
                    else
                        break;
                }
                byte[] restbyte = new byte[count];
                Buffer.BlockCopy(myData, 0, restbyte, 0, count);
                string result = System.Convert.ToBase64String(myData);
                //解密返回信息
                BytesConfusion.SourceDecrypt(restbyte);
                result = System.Text.Encoding.Unicode.GetString(restbyte);
                // Empty or whitespace text sets the model to null and returns.
                if (string.IsNullOrWhiteSpace(result))
                {
                    this.model = null;
                    return;
                }
                string[] ss = result.Split('|');
                // Fewer than four parts leave the new model's fields null; parts after the fourth
                // are ignored.
                if (ss.Length >= 4)
                {
                    this.model.CorpId = ss[0];
                    this.model.CorpName = ss[1];
                    this.model.FixedPassword = ss[2];
                    this.model.VariablePassword = ss[3];
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 清洗字符串
        /// </summary>
        /// <param name="byteArray"></param>
        /// <param name="base64"></param>
        /// <returns></returns>
        private string GetByteToString(byte[] byteArray, bool base64)
        {
            if (byteArray != null && byteArray.Length > 0)
            {
                int endIndex = 0;

                // endIndex ends one past the last non-zero byte, so zeros inside the data are kept
                // and only trailing padding is cut: bytes 5, 0, 7, 0, 0, 0 give endIndex 3.
                for (int index = 0; index < byteArray.Length; index++)
                {
                    if (byteArray[index] != 0)
                    {
                        endIndex = index + 1;
                    }
                }

                byte[] restbyte = new byte[endIndex];
                Buffer.BlockCopy(byteArray, 0, restbyte, 0, endIndex);

                BytesConfusion.SourceDecrypt(restbyte);

                // Passwords take the Base64 branch, returning the decrypted bytes as Base64 text;
                // the id and name are decoded as UTF-16.
                if (!base64)
                {
                    return Encoding.Unicode.GetString(restbyte);
                }
                else
                {
                    return System.Convert.ToBase64String(restbyte);
                }
            }

            // Null or empty input returns null.
            return null;
        }

        /// <summary>
        /// 读密码管家
        /// </summary>
        /// <returns></returns>
        private void ReadContent()
        {
            try
            {
                softDog = new DSoftdogBase();
                this.model = new SoftDogModel();
                softDog.Init(PWD);
                //使用簇的功能读普通数据区的簇：第一簇读取
                byte[] myData = softDog.SoftDogReadCluster();
                // SoftDogReadCluster returns 4097 bytes whenever it succeeds, so this check passes
                // on every successful read; a failed read throws into the catch.
                if (myData.Length > 200)
                {
                    //ID 0-7  8-15  16-23 24-31
                    byte[] corpid = new byte[32];
                    // Fixed layout, eight bytes per cluster: id at bytes 0-31 (clusters 0-3), name
                    // at 32-135 (clusters 4-16), fixed password at 136-151 (clusters 17-18) and
                    // variable password at 152-167 (clusters 19-20), the same ranges the fallback
                    // reads.
                    Buffer.BlockCopy(myData, 0, corpid, 0, 32);
                    this.model.CorpId = GetByteToString(corpid, false);//id 4簇 32byte

                    //Name 32-135  13簇 104byte
                    byte[] corpname = new byte[104];
                    Buffer.BlockCopy(myData, 32, corpname, 0, 104);
                    this.model.CorpName = GetByteToString(corpname, false); //Name 13簇 104byte

                    //PASSWORD 136-143 144-151
                    byte[] fpass = new byte[16];
                    Buffer.BlockCopy(myData, 136, fpass, 0, 16);
                    this.model.FixedPassword = GetByteToString(fpass, true);//password 2簇 16byte

                    //VPASSWORD 152-159 160-167
                    byte[] vpass = new byte[16];
                    Buffer.BlockCopy(myData, 152, vpass, 0, 16);
                    this.model.VariablePassword = GetByteToString(vpass, true);//vpasswrod 2簇 16 byte
                }
                softDog.SoftDogClose();
            }
            catch
            {
                // Any failure, in Init, the read or the decoding, retries with per-range reads on
                // a new DSoftdogBase, filling the model created above; if that also throws, the
                // exception leaves this method.
                this.model = ReadContent(this.model);
            }
        }

        /// <summary>
        /// 按分区方式读取密码管家中的参数
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private SoftDogModel ReadContent(SoftDogModel model)
        {
            DSoftdogBase softDogBase = new DSoftdogBase();
            softDogBase.Init(PWD);
            // Each range read throws on its first failed cluster, so a failure here leaves the
            // later fields unset.
            byte[] cordid = softDogBase.SoftDogRead(0, 3);//公司编号ID
            model.CorpId = GetByteToString(cordid, false);
            byte[] cordname = softDogBase.SoftDogRead(4, 16);//公司名称
            model.CorpName = GetByteToString(cordname, false);
            byte[] fixedpassword = softDogBase.SoftDogRead(17, 18);//固定密码
            model.FixedPassword = GetByteToString(fixedpassword, true);
            byte[] varpassword = softDogBase.SoftDogRead(19, 20);//可变密码
            model.VariablePassword = GetByteToString(varpassword, true);
            softDogBase.SoftDogClose();
            return model;
        }

        /// <summary>
        /// 将字符串写入到密码管家中
        /// </summary>
        /// <param name="content">写入字符串内容</param>
        /// <param name="length">写入字符串长度</param>
        /// <param name="base64">是否采用Base64解码方式(用于固定密码)</param>
        /// <returns></returns>
        private byte[] GetStringToByte(String content, int length, bool base64)
        {
            // Text is encoded as UTF-16 and passwords are decoded from Base64, then passed through
            // SourceEncrypt and zero-padded to length: a 5-character id gives 10 bytes padded to
            // 32. Input longer than length returns null.
            byte[] result = base64 ? System.Convert.FromBase64String(content) :
                System.Text.Encoding.Unicode.GetBytes(content);

            //加密字节数据
            BytesConfusion.SourceEncrypt(result);

            if (result.Length <= length)
            {
                byte[] value = new byte[length];
                result.CopyTo(value, 0);
                return value;
            }
            return null;
        }

        /// <summary>
        /// 将密码管家内容输入到密码管家中去
        /// </summary>
        /// <param name="softdogModel">新的授权信息</param>
        /// <returns></returns>
        private bool WriteContent(SoftDogModel softdogModel)
        {
            try
            {
                if (softdogModel == null)
                {
                    throw new System.ArgumentNullException("softdogModel");
                }

                softDog = new DSoftdogBase();
                softDog.Init(PWD);

                // These calls read the model field rather than softdogModel; every caller passes
                // this.model, so both name the same object.
                byte[] cordid = GetStringToByte(model.CorpId, 32, false);
                byte[] cordname = GetStringToByte(model.CorpName, 104, false);

                byte[] fixedpassword = GetStringToByte(model.FixedPassword, 16, true);
                byte[] varpassword = GetStringToByte(model.VariablePassword, 16, true);

                // The block is 32 + 104 + 16 + 16 = 168 bytes, in the order ReadContent slices it.
                // A null from GetStringToByte makes AddRange throw, which sends control to the
                // fallback.
                List<byte> datas = new List<byte>();
                datas.AddRange(cordid);
                datas.AddRange(cordname);
                datas.AddRange(fixedpassword);
                datas.AddRange(varpassword);

                // A false status throws so that the catch retries with per-range writes.
                bool status = softDog.SoftDogWriteCluster(datas.ToArray());
                if (!status)
                {
                    throw new System.Exception("读取信息失败");
                }
                //结束后记得注销密码管家
                softDog.SoftDogClose();
                return true;
            }
            catch
            {
                // The fallback validates the fields and writes them by cluster range; it returns
                // false, instead of throwing, when validation fails.
                return WriteContent(softdogModel.CorpId, softdogModel.CorpName,
                    softdogModel.FixedPassword, softdogModel.VariablePassword);
            }
        }

        /// <summary>
        /// 将密码管家内容输入到密码管家中去
        /// </summary>
        /// <param name="corpId"></param>
        /// <param name="corpName"></param>
        /// <param name="fixedPassword"></param>
        /// <param name="varialblePassword"></param>
        /// <returns></returns>
        private bool WriteContent(string corpId, string corpName, string fixedPassword, string varialblePassword)
        {
            DSoftdogBase softDogBase = new DSoftdogBase();
            softDogBase.Init(PWD);
            // Returns false without writing when the id is empty or fails Common.IsNumber, or when
            // the name or fixed password is empty; the variable password may be empty.
            if (string.IsNullOrEmpty(corpId))
            {
                return false;
            }
            //编号固定长度12位，超过代表有问题
            if (!Common.IsNumber(corpId))
            {
                return false;
            }
            if (string.IsNullOrEmpty(corpName))
            {
                return false;
            }
            if (string.IsNullOrEmpty(fixedPassword))
            {
                return false;
            }
            //字符串转换二进制数据
            byte[] cordid = System.Text.Encoding.Unicode.GetBytes(corpId);
            BytesConfusion.SourceEncrypt(cordid);
            byte[] cordname = System.Text.Encoding.Unicode.GetBytes(corpName);
            BytesConfusion.SourceEncrypt(cordname);

            byte[] fixedpassword = Convert.FromBase64String(fixedPassword);
            BytesConfusion.SourceEncrypt(fixedpassword);
            // An empty variable password decodes to zero bytes, so SoftDogWrite zero-fills
            // clusters 19-20.
            byte[] varpassword = Convert.FromBase64String(varialblePassword);
            BytesConfusion.SourceEncrypt(varpassword);
            // The name span, clusters 4-16, holds 104 bytes; names over 100 bytes are refused
            // before any write.
            if (cordname.Length > 100)
            {
                return false;
            }
            // Returns true once all four range writes return; data larger than its span throws
            // from SoftDogWrite, e.g. an id of 17 or more UTF-16 characters, over 32 bytes, for
            // clusters 0-3.
            softDogBase.SoftDogWrite(0, cordid, 3);
            softDogBase.SoftDogWrite(4, cordname, 16);
            softDogBase.SoftDogWrite(17, fixedpassword, 18);
            softDogBase.SoftDogWrite(19, varpassword, 20);
            softDogBase.SoftDogClose();
            return true;
        }

        /// <summary>
        /// 将密码管家内容输入到密码管家中去
        /// </summary>
        /// <param name="softdogModel"></param>
        /// <returns></returns>
        private bool WriteSoftDog(SoftDogModel softdogModel)
        {
            try
            {
                if (softdogModel == null)
                {
                    throw new System.ArgumentNullException("softdogModel");
                }
                softDog = new DSoftdogBase();
                softDog.Init(PWD);
                //托管对象序列化为字符串
                string content = softdogModel.CorpId + "|" + softdogModel.CorpName + "|" 
                    + softdogModel.FixedPassword + "|" + softdogModel.VariablePassword;
                byte[] cordid = System.Text.Encoding.Unicode.GetBytes(content);
                BytesConfusion.SourceEncrypt(cordid);

                // The cluster-write status is returned directly, with no fallback to per-range
                // writes.
                bool status = softDog.SoftDogWriteCluster(cordid);
                softDog.SoftDogClose();
                return status;
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 计算二进制数组的真正长度
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private byte[] calculationByte(byte[] bytes, int length)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException("二进制数组不能为空");
            }
            if (length <= 0)
            {
                throw new ArgumentNullException("二进制数组长度必须是有效值");
            }
            // Copies the first length bytes and zero-fills the rest: 3 input bytes with length 5
            // give those bytes then two zeros, and longer input is truncated.
            byte[] target = new byte[length];
            for (int index = 0; index < length; index++)
            {
                if (bytes.Length > index)
                {
                    target[index] = bytes[index];
                }
            }
            return target;
        }
    }
}
