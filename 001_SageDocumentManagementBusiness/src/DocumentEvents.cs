/*
 * The delegates of the document events whose argument classes sit beside DMDocument and DMDocuments.
 */
namespace Sage.DocumentManagement.Business
{
	public delegate void OnDocumentDirtyChangeEventHandler(object sender, OnDocumentDirtyChangeEventArgs args);

	public delegate void OnDataHasChangedBeforeSaveHandler(object sender, OnDataHasChangedBeforeSaveEventArgs args);

	public delegate void AfterDocumentRefreshedEventHandler(object sender, AfterDocumentRefreshedEventArgs args);

	public delegate void OnCypressAdapterExceptionEventHandler(object sender, OnCypressAdapterExceptionEventArgs args);
}
