/*
 * Subtractive pseudo-random generator over int values. The constructor fills a 56-slot table from
 * the seed, and each sample() call subtracts one table entry from another 21 positions away and
 * stores the difference back. Next and NextDouble both draw from that one sample stream. The table
 * and the two cursors are the only state, so two instances built with the same seed give the same
 * sequence, which Register relies on to rebuild a value.
 */
using System;

namespace PritaVex.Ghostc.GCRandom
{
    /// <summary>
    /// 随机数，3到2147483647范围内的所有随机整数被随机抽到的概率相同。
    /// </summary>
    public class IntRandom
    {
        private readonly int mBig = int.MaxValue;//调用的索引与值最大取值范围,大于mBig的随机数种子错误。
        private readonly int mSeed = -358844548;//随机数种子

        private int inext;
        private int inextp;
        /// <summary>
        /// Only indices 1 to 55 are ever read or written; slot 0 stays unused, because every index
        /// computed below and in sample() falls in 1..55.
        /// </summary>
        private int[] seedArray = new int[56];

        public IntRandom(int seed)
        {
            int mj;
            // mk may start negative, for example seed 0 gives -358844548. A seed of int.MinValue
            // makes Math.Abs throw OverflowException.
            int mk = mSeed - Math.Abs(seed);
            seedArray[55] = mk;
            int i = 1, ii = 1;
            while (ii < 55)
            {
                // 21 and 55 share no factor, so ii from 1 to 54 lands on 54 distinct slots in
                // 1..54 (ii=1→21, ii=2→42, ii=3→8). Together with slot 55, every used slot gets a
                // starting value.
                mj = (21 * ii) % 55;
                seedArray[mj] = i;
                i = mk - i;
                // Adding mBig keeps each stored value non-negative, so the table works modulo
                // int.MaxValue.
                if (i < 0)
                {
                    i += mBig;
                }
                mk = seedArray[mj];
                ii++;
            }
            int k;
            // Four passes subtract from each slot the entry 31 places ahead, wrapping inside 1..55
            // (ii=25 reads slot 1). This spreads the seed over the whole table before any output
            // is taken.
            for (k = 1; k < 5; k++)
            {
                for (ii = 1; ii < 56; ii++)
                {
                    seedArray[ii] -= seedArray[1 + (ii + 30) % 55];
                    if (seedArray[ii] < 0) seedArray[ii] += mBig;
                }
            }
            // The cursors start 21 apart and sample() advances both before use, so the first draw
            // reads slots 1 and 22.
            inext = 0;
            inextp = 21;
        }

        /// <summary>
        /// Advances both cursors, wrapping 55 back to 1. It overwrites the inext slot with the
        /// difference and returns that value times 1/int.MaxValue, which makes each call change the
        /// state.
        /// </summary>
        protected double sample()
        {
            int mj;
            int loc_inext = inext;
            int loc_inextp = inextp;
            if (++loc_inext >= 56)
            {
                loc_inext = 1;
            }
            if (++loc_inextp >= 56)
            {
                loc_inextp = 1;
            }
            mj = seedArray[loc_inext] - seedArray[loc_inextp];
            if (mj < 0)
            {
                mj += mBig;
            }
            seedArray[loc_inext] = mj;
            inext = loc_inext;
            inextp = loc_inextp;
            return mj * (1.0 / mBig);
        }
        /// <summary>
        /// 指定最小值与最大值，在此范围内的闭区间获得随机整数。
        /// </summary>
        /// <param name="minValue">随机数开始值。</param>
        /// <param name="maxValue">随机数结束值。</param>
        /// <returns></returns>
        public int Next(int minValue, int maxValue)
        {
            if (minValue > maxValue)
            {
                throw new ArgumentOutOfRangeException("minValue", "minValue不能大于maxValue。");
            }
            int range = 0;
            try
            {
                // The checked subtraction throws on overflow, for example Next(int.MinValue, 1),
                // and the handler turns that into an ArgumentOutOfRangeException.
                range = checked(maxValue - minValue);
            }
            catch (OverflowException)
            {
                throw new ArgumentOutOfRangeException("minValue,maxValue", "maxValue与minValue差值应为0至2147483647中任意一整数。");
            }

            // The scaled sample is truncated toward zero and then shifted. For Next(100, 1000)
            // with a sample of 0.5: (int)(450.0)+100 = 550. maxValue itself comes out only when
            // sample() returns exactly 1.0.
            return (int)(sample() * range) + minValue;
        }
        /// <summary>
        /// 仅仅只取得0至1之间的随机数。
        /// </summary>
        /// <returns></returns>
        public double NextDouble()
        {
            // Consumes one value from the same stream that Next uses, so mixing the two calls
            // shifts later results.
            return sample();
        }
    }
}
