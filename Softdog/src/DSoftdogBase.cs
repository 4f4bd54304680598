/*
 * Wraps the native NuDisk21.dll key calls in methods that detect the key with a password, read and
 * write its storage eight bytes per cluster by cluster number or as one block starting at cluster
 * 0, change the key password, clear data and close the connection. Each method checks its
 * arguments, allocates the 8-byte or 4097-byte buffers the native calls fill, and turns a zero or
 * non-positive native status into false or an exception, depending on the method. DSoftdogBase
 * keeps no fields, so callers open the key with Init, run their reads or writes, then call
 * SoftDogClose. SoftDogModel is a plain holder for the four strings the program stores on the key.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Softdog
{
    /// <summary>
    /// 密码管家核心
    /// </summary>
    public class DSoftdogBase
    {
        #region DLL方法

        /// <summary>
        /// 检测密码管家是否插入
        /// </summary>
        /// <param name="strPassWord"></param>
        /// <returns></returns>
        [DllImport("NuDisk21.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool fx_DetectKey(byte[] strPassWord);


        /// <summary>
        /// 读取密码管家
        /// </summary>
        /// <param name="strRead"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        [DllImport("NuDisk21.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int fx_KeyRead(byte[] strRead, int address);


        /// <summary>
        /// 判断该密匙是不是原始密匙，如是，则更换密码
        /// </summary>
        /// <param name="strOldPassWord"></param>
        /// <param name="strNewPassWord"></param>以上两个参数都是字节数组，长度为8个字节
        /// <returns></returns>
        [DllImport("NuDisk21.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int fx_ChangeKey(byte[] strOldPassWord, byte[] strNewPassWord);


        /// <summary>
        /// 写入密码管家
        /// </summary>
        /// <param name="strWrite"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        [DllImport("NuDisk21.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int fx_KeyWrite(byte[] strWrite, int address);


        /// <summary>
        /// 关闭密码管家连接
        /// </summary>
        [DllImport("NuDisk21.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void fx_CloseKey();


        /// <summary>
        /// 以簇的方式读取密码管家数据
        /// </summary>
        /// <param name="cDataRead"></param>
        /// <param name="iCluster"></param>
        /// <returns></returns>
        [DllImport("NuDisk21.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int fx_ReadCluster(byte[] cDataRead, int iCluster);


        /// <summary>
        /// 以簇的方式写入密码管家数据
        /// </summary>
        /// <param name="cDataWrite"></param>
        /// <param name="iCluster"></param>
        /// <returns></returns>
        [DllImport("NuDisk21.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int fx_WriteCluster(byte[] cDataWrite, int iCluster);
        #endregion


        /// <summary>
        /// 初始化密码管家通信密码
        /// </summary>
        /// <param name="sdPassword"></param>
        /// <returns></returns>
        public bool Init(string sdPassword)
        {
            // The 8-byte array is replaced by the ASCII bytes of the password, so fx_DetectKey
            // receives an array as long as the password, not a fixed eight bytes; characters
            // outside ASCII become '?' bytes, and a null password throws from GetBytes.
            byte[] cDataRead = new byte[8];
            cDataRead = System.Text.Encoding.ASCII.GetBytes(sdPassword);
            // The native detection result is returned unchanged; no exception is raised when the
            // key is absent or the password is rejected.
            bool returnStatus = fx_DetectKey(cDataRead);
            if (returnStatus)
                return true;
            else
                return false;
        }



        /// <summary>
        /// 读密码管家特定分区的对应内容，注意：密码管家的一个簇的大小为8字节，真正存储数据的区域从第0个簇开始，到200个结束，
        /// 注意传入的参数必须是有效的
        /// </summary>
        /// <param name="start">特定块的起始簇</param>
        /// <param name="end">特定块的结束簇</param>
        /// <returns></returns>
        public byte[] SoftDogRead(int start, int end)
        {
            int returnStatus = 0;
            // Both bounds are inclusive: start 4 and end 16 cover 13 clusters, so count is (16 - 4
            // + 1) * 8 = 104 bytes. Cluster numbers are not range-checked here and go straight to
            // the native call.
            if (start <= end)
            {
                int count = (end - start + 1) * 8;
                byte[] target = new byte[count];
                for (int i = start; i <= end; i++)
                {
                    byte[] cDataRead = new byte[8];
                    // Each cluster needs its own native read into a fresh 8-byte buffer; a zero
                    // status throws and discards everything already gathered.
                    returnStatus = fx_KeyRead(cDataRead, i);
                    if (returnStatus != 0)
                    {  //最后的一个参数是数据源的长度
                        // Cluster i lands at offset 8 * (i - start), so cluster start fills bytes
                        // 0-7 of the result and the next cluster bytes 8-15.
                        Buffer.BlockCopy(cDataRead, 0, target, 8 * (i - start), cDataRead.Length);
                    }
                    else
                    {
                        throw new Exception("密码管家读取数据失败,请检查密码管家是否连接");
                    }
                }
                return target;
            }
            else
            {
                // start greater than end throws before any native call.
                throw new Exception("分区的起始地址大于结束地址");
            }
        }



        /// <summary>
        /// 读密码管家特定分区的对应内容，注意：密码管家的一个簇的大小为8字节，真正存储数据的区域从第0个簇开始，到200个结束，
        /// 注意传入的参数必须是有效的
        /// </summary>
        /// <returns></returns>
        public byte[] SoftDogReadCluster()
        {
            int returnStatus = 0;
            //数据大小比较特殊 后面的是空格 密码管家要求的
            byte[] cDataRead = new byte[4096 + 1];
            // Reads the whole block from cluster 0 into the 4097-byte buffer; any positive status
            // returns the full buffer, so callers always get 4097 bytes and must find where the
            // data ends themselves, as ReadContent does with fixed offsets and ReadSoftDog by
            // stopping at the first zero byte. A zero or negative status throws.
            returnStatus = fx_ReadCluster(cDataRead, 0);
            if (returnStatus > 0)
            {
                return cDataRead;
            }
            else
            {
                throw new Exception("密码管家读取数据失败,请检查密码管家是否连接");
            }
        }


        /// <summary>
        /// 以簇的方式写入密码管家数据
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public bool SoftDogWriteCluster(byte[] content)
        {
            int returnStatus = 0;
            // The caller's array goes to fx_WriteCluster at cluster 0 as it is, with no length
            // check or padding; only a positive status counts as success, and failure returns
            // false rather than throwing.
            returnStatus = fx_WriteCluster(content, 0);
            if (returnStatus > 0)
                return true;
            else
                return false;
        }



        /// <summary>
        /// 获取指定地址上的数据
        /// </summary>
        /// <param name="start">起始地址</param>
        /// <returns></returns>
        public byte[] SoftDogRead(int start)
        {
            // Only cluster numbers 0 to 25 are accepted; outside that range the method throws,
            // while a zero native status inside it falls through to return null instead of
            // throwing as the range read does.
            if (start >= 0 && start <= 25)
            {
                byte[] cDataRead = new byte[8];
                int returnStatus = fx_KeyRead(cDataRead, start);
                if (returnStatus != 0)
                {
                    return cDataRead;
                }
            }
            else
            {
                throw new Exception(string.Format("编号为[{0}]的分区不在有效分区[0-200]之间", start));
            }
            return null;
        }


        /// <summary>
        /// 写入数据
        /// </summary>
        /// <param name="start">起始地址</param>
        /// <param name="content">内容</param>
        /// <param name="end">结束地址</param>
        /// <returns></returns>
        public bool SoftDogWrite(int start, byte[] content, int end)
        {
            // A null content throws here, before the range check.
            int length = content.Length;
            /**
             * 计算能存储的大小：不要问为什么是8，因为分区的大小都是以8为单位的，有多少个8 byte则能存储多少数据
             */
            int count = (end - start + 1) * 8;
            int status = 0;
            if (start <= end)
            {
                // Content longer than the span throws; shorter content is zero-padded, e.g. 10
                // bytes written to clusters 0-3 (32 bytes) leave bytes 10-31 as zero on the key.
                if (length <= count)
                {
                    byte[] save = new byte[count];
                    Buffer.BlockCopy(content, 0, save, 0, length);
                    for (int i = start; i <= end; i++)
                    { //从特定的分区写日志
                        //存储目标地址
                        byte[] target = new byte[8];
                        // Cluster i receives bytes (i - start) * 8 to (i - start) * 8 + 7 of the
                        // padded buffer.
                        Buffer.BlockCopy(save, (i - start) * 8, target, 0, target.Length);
                        status = fx_KeyWrite(target, i);
                        if (status == 0)
                        {
                            // A failed cluster write stops at once and returns false; clusters
                            // before it are already written and later ones keep their old bytes.
                            return false;
                        }
                    }
                    return true;
                }
                else
                {
                    throw new Exception("您输入的数据长度太大，数据区域不能承载");
                }
            }
            else
            {
                throw new Exception("分区的起始地址大于结束地址");
            }
        }



        /// <summary>
        /// 写入数据
        /// </summary>
        /// <param name="start">起始地址</param>
        /// <param name="content">内容</param>
        /// <returns></returns>
        public bool SoftDogWrite(int start, byte[] content)
        {
            // Same 0 to 25 range as the single-cluster read; up to eight bytes are zero-padded
            // into one cluster, and a zero native status returns false at the end.
            if (start >= 0 && start <= 25)
            {
                if (content.Length <= 8)
                {
                    byte[] target = new byte[8];
                    Buffer.BlockCopy(content, 0, target, 0, content.Length);
                    int status = fx_KeyWrite(target, start);
                    if (status != 0)
                    {
                        return true;
                    }
                }
                else
                {
                    throw new Exception(string.Format("您输入的数据长度太大，数据区域不能承载"));
                }
            }
            else
            {
                throw new Exception(string.Format("编号为[{0}]的分区不在有效分区[0-200]之间", start));
            }
            return false;
        }



        /// <summary>
        /// 使用固化的密码关闭对密码管家的链接
        /// </summary>
        /// <returns></returns>
        public bool SoftDogClose()
        {
            // fx_CloseKey reports nothing back, so the result is always true.
            fx_CloseKey();
            return true;
        }



        /// <summary>
        /// 更改密码，传入的原始密码必须为有效的才能更改，否则将更改失败
        /// </summary>
        /// <param name="oldPWD">老密码</param>
        /// <param name="newPWD">新密码</param>
        /// <returns></returns>
        public bool SoftDogChangePassword(string oldPWD, string newPWD)
        {
            // Both strings go to fx_ChangeKey as ASCII bytes of their own length, with no padding
            // or trimming to a fixed size.
            byte[] strOldPassWord = System.Text.Encoding.ASCII.GetBytes(oldPWD);
            byte[] strNewPasswod = System.Text.Encoding.ASCII.GetBytes(newPWD);
            int returnStatus = fx_ChangeKey(strOldPassWord, strNewPasswod);
            // A zero status throws, so the method never returns false.
            if (returnStatus == 0)
                throw new Exception("对不起您输入的旧密码有误，请重新输入");
            return true;
        }



        /// <summary>
        /// 清空密码管家数据
        /// </summary>
        /// <returns></returns>
        public bool Clear()
        {
            //数据大小比较特殊 后面的是空格 密码管家要求的
            int returnStatus = 0;
            // Clearing writes an all-zero buffer of the same 4097-byte size that
            // SoftDogReadCluster reads back to the block at cluster 0; a zero status throws.
            byte[] cDataRead = new byte[4096 + 1];
            returnStatus = fx_WriteCluster(cDataRead, 0);
            if (returnStatus == 0)
            {
                throw new Exception(string.Format("密码管家清空失败"));
            }
            return true;
        }



        /// <summary>
        /// 清空密码管家制定分区的数据
        /// </summary>
        /// <param name="Start"></param>
        /// <param name="Ending"></param>
        /// <returns></returns>
        public bool Clear(int Start, int Ending)
        {
            // Both bounds are inclusive, as in the range read and write: Clear(0, 25) zeroes
            // clusters 0 to 25.
            if (Start <= Ending)
            {
                int returnStatus = 0;
                for (int i = Start; i <= Ending; i++)
                {
                    byte[] cDataRead = new byte[8];
                    // Each cluster gets its own 8-byte zero buffer; the first failing cluster
                    // throws, leaving the clusters before it already zeroed.
                    returnStatus = fx_KeyWrite(cDataRead, i);
                    if (returnStatus == 0)
                    {
                        throw new Exception(string.Format("编号为[{0}]的分区不能清空", i));
                    }
                }
                return true;
            }
            else
            {
                throw new Exception("分区的起始地址大于结束地址");
            }
        }



        /// <summary>
        /// 清空密码管家制定区域的数据
        /// </summary>
        /// <param name="Start"></param>
        /// <returns></returns>
        public bool Clear(int Start)
        {
            // Clusters 0 to 25 are accepted, as in the single-cluster read and write.
            if (Start <= 25 && Start >= 0)
            {
                int returnStatus = 0;
                byte[] cDataRead = new byte[8];
                // One 8-byte zero buffer overwrites the cluster; a zero status throws rather than
                // returning false.
                returnStatus = fx_KeyWrite(cDataRead, Start);
                if (returnStatus == 0)
                {
                    throw new Exception(string.Format("编号为[{0}]的分区不能清空", Start));
                }
                return true;
            }
            else
            {
                throw new Exception(string.Format("编号为[{0}]的分区不在有效分区[0-200]之间", Start));
            }
        }
    }


    /// <summary>
    /// 单位的管理模块
    /// </summary>
    public class SoftDogModel
    {
        /// <summary>
        /// The four fields back get/set properties with no validation; SoftDog fills them from the
        /// key and writes them back in the order id, name, fixed password, variable password.
        /// </summary>
        private string _CorpId;
        private string _CorpName;
        private string _FixedPassword;
        private string _VariablePassword;

        /// <summary>
        /// 公司编号
        /// </summary>
        public string CorpId
        {
            set { _CorpId = value; }
            get { return _CorpId; }

        }
        /// <summary>
        /// 公司名称
        /// </summary>
        public string CorpName
        {
            set { _CorpName = value; }
            get { return _CorpName; }

        }
        /// <summary>
        /// 固定密码
        /// </summary>
        public string FixedPassword
        {
            set { _FixedPassword = value; }
            get { return _FixedPassword; }
        }

        /// <summary>
        /// 可变密码
        /// </summary>
        public string VariablePassword
        {
            set { _VariablePassword = value; }
            get { return _VariablePassword; }
        }
    }
}
