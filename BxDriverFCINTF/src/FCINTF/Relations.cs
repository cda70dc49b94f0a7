namespace BxDriverFCINTF.FCINTF
{
    /**
    * measurement relations
    */
    public class Relations
    {
        /// <summary>
        /// Relation codes describe how a transmitter's output follows its input. 230 marks a
        /// switch, and 231 to 233 are the special square-root variants.
        /// </summary>
        public const int RELATION_LINEAR = 0;
        /* linear */
        public const int RELATION_SQRT = 1; /* square root */
        public const int RELATION_SQRT_3RD_PWR = 2; /* square root 3rd power */
        public const int RELATION_SQRT_5TH_PWR = 3; /* square root 5th power */
        public const int RELATION_TABLE = 4;
        /* table */
        public const int RELATION_SQUARE = 5; /* square */
        public const int RELATION_SWITCH = 230; /* switch */
        public const int RELATION_SQRT_SPECIAL = 231; /* sqrt special */
        public const int RELATION_SQRT_THIRD_SPECIAL = 232; /* sqrt 3rd special */
        public const int RELATION_SQRT_FIFTH_SPECIAL = 233; /* sqrt 5th special */
        public const int RELATION_NOT_USED = 250; /* not used */
        public const int RELATION_NONE = 251; /* none */
        public const int RELATION_UNKNOWN = 252; /* unknown */
    }
}
