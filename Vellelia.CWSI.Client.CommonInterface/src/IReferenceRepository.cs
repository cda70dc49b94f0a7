using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;

namespace Vellelia.CWSI.Client.CommonInterface
{
	#region Repository Interface: IReferenceRepository
	/// <summary>
    /// Communication Web Services Interface - Client Standalone API
    /// 
    /// Repositories are classes/types which handle the communication/synchronization
    /// between the domain entities and the underlying data store, configuration store
    /// or file system. A repository is the interface for reading/writing the underlying
    /// data store.
    /// </summary>
	public interface IReferenceRepository
	{
        ICWSIResponse<ReferenceCollection> GetReferences();
        ICWSIResponse<Reference> GetReferenceById(string referenceId);
        ICWSIResponse AddReference(Reference reference);
        ICWSIResponse UpdateReference(string referenceId, Reference reference);
        ICWSIResponse UpdateReferences(ReferenceCollection referenceCollection);
        ICWSIResponse DeleteReference(string referenceId);
        ICWSIResponse DeleteReferences();
    }
	#endregion
}
