namespace Ixtetor.Saas.Localization
{
    // The Saas module's texts, in SaasResource.resx beside this file.
    public class SaasResource
    {
    }
}
