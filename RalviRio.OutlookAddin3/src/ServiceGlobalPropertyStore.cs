/*
 * Settings store whose indexer reads and writes global properties through an IAdminApi, with
 * StringUtil.Normalize applied in both directions. WriteWithReason also records a reason and puts
 * "(no reason provided)" in place of an empty one; a null reason is passed on unchanged.
 */
using RalviRio.Core;

internal sealed class ServiceGlobalPropertyStore : PersistentSettings
{
    private IAdminApi _service;

    public ServiceGlobalPropertyStore(IAdminApi service)
    {
        if (service == null)
        {
            throw new System.ArgumentNullException("service");
        }
        _service = service;
    }

    public override string this[string name]
    {
        get
        {
            return StringUtil.Normalize( _service.StoreGetGlobalProperty(name) );
        }
        set
        {
            _service.StoreSetGlobalProperty( name, StringUtil.Normalize(value) );
        }
    }

    public void WriteWithReason(string name, string value, string reason)
    {
        _service.StoreSetGlobalPropertyWithReason(name, StringUtil.Normalize(value), (reason == string.Empty ? "(no reason provided)" : reason));
    }

}
