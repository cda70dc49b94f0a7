using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;

namespace Vellelia.CWSI.Client.CommonInterface
{
	#region Repository Interface: IInstrumentRepository
	/// <summary>
    /// Communication Web Services Interface - Client Standalone API
    /// 
    /// Repositories are classes/types which handle the communication/synchronization
    /// between the domain entities and the underlying data store, configuration store
    /// or file system. A repository is the interface for reading/writing the underlying
    /// data store.
    /// </summary>
	public interface IInstrumentRepository
	{
        ICWSIResponse<InstrumentCollection> GetInstruments();
        ICWSIResponse<Instrument> GetInstrumentById(string instrumentId);
        ICWSIResponse<InstrumentCollectionItem> AddInstrument(Instrument instrument);
        ICWSIResponse UpdateInstrument(string instrumentId, Instrument instrument);
        ICWSIResponse RemoveInstruments();
        ICWSIResponse RemoveInstrumentById(string instrumentId);
        ICWSIResponse<Instrument> DoesInstrumentExist(Instrument instrument);
        ICWSIResponse DoesInstrumentWithResultExist(Instrument instrument);
        ICWSIResponse RefreshInstrumentListInCalibrator();
    }
	#endregion
}
