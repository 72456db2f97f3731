namespace EvroTro.CAS.Api.Outlook
{
}
