/// <summary>
/// The WeltaFen namespace, which GCCloudSaveManager imports; nothing in it is used yet.
/// </summary>
namespace WeltaFen
{
}
