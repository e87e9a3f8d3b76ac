using System.Threading;

namespace CETimeSync
{
    /// <summary>
    /// IsAlreadyRunning 的摘要说明
    /// </summary>
    sealed class IsAlreadyRunning
    {
        // _persent为1表示本实例已存在
        const int Present = 1;
        // _persent为0表示本实例是第一次被创建
        const int NotPresent = 0;
        // _persent 为 -1 表示出错, 不知道本实例是否是第一次被创建
        const int Unknown = -1;

        int _persent = 0;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public IsAlreadyRunning()
        {
            _persent = NotPresent;
        }

        /// <summary>
        /// 本实例是否已经存在
        /// </summary>
        public bool IsExisting
        {
            get
            {
                // Replacing Unknown with Unknown never changes the field; this is an atomic read
                // with a full fence.
                int previous = Interlocked.CompareExchange(ref _persent, Unknown, Unknown);
                return previous == Present; // returns true if _persent == Present   
            }
        }

        /// <summary>
        /// 本实例是否是第一次被创建
        /// </summary>
        public bool IsFirstInstance { get { return !IsExisting; } }

        /// <summary>
        /// 本实例不是第一次创建，存在前一个实例。
        /// </summary>
        /// <returns>如果当前线程是第一次创建实例，则返回真</returns>
        public bool Enter()
        {
            // Only one caller moves NotPresent to Present; later callers get false until Leave.
            var previous = Interlocked.CompareExchange(ref _persent, Present, NotPresent);
            return previous == NotPresent; // returns true if _persent == NotPresent 
        }

        /// <summary>
        /// 我要离开了，记得放_persent=NotPresent
        /// </summary>
        /// <returns>如果当前线程成功回复_persent值为真</returns>
        public bool Leave()
        {
            // Resets only a held flag; a repeated Leave, or one without Enter, returns false.
            var previous = Interlocked.CompareExchange(ref _persent, NotPresent, Present);
            return previous == Present; // returns true if _persent == Present   
        }
    }

}
