namespace Vellelia.CWSI.Infrastructure.Adapter.CommonInterface
{
    /// <summary>
    /// Hands out the adapters between the driver model (BxCommonInterface) and the CWSI entities.
    /// The adapters keep no state, so one instance of each serves every caller.
    /// </summary>
    public static class CommonInterfaceAdapterFactory
    {
        private static readonly CalibratorAdapter Calibrator = new CalibratorAdapter();
        private static readonly TypeAdapter Type = new TypeAdapter();
        private static readonly DatabaseAdapter Database = new DatabaseAdapter();
        private static readonly InstrumentAdapter Instrument = new InstrumentAdapter();
        private static readonly ResultAdapter Result = new ResultAdapter(Instrument);
        private static readonly ReferenceAdapter Reference = new ReferenceAdapter();
        private static readonly UserAdapter User = new UserAdapter();

        public static ICalibratorAdapter GetCalibratorAdapter() { return Calibrator; }

        public static ITypeAdapter GetTypeAdapter() { return Type; }

        public static IDatabaseAdapter GetDatabaseAdapter() { return Database; }

        public static IInstrumentAdapter GetInstrumentAdapter() { return Instrument; }

        public static IResultAdapter GetResultAdapter() { return Result; }

        public static IReferenceAdapter GetReferenceAdapter() { return Reference; }

        public static IUserAdapter GetUserAdapter() { return User; }
    }
}
