namespace RENBEMEX.OMS.Common
{
    /// <summary>
    /// To be used mainly in delegation
    /// Used by app components which produces or consume collection of items
    /// Consumer returns false to indicate stop the loop
    /// </summary>
    public delegate bool DataFlowEvent(object sender, PRIORITY ePRIORITY, object obj);
}
