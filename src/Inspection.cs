/*
 * Track hands each record to the handler set in Publish on the single static Instance, and records
 * are dropped while Publish is null.
 */
namespace RENBEMEX.OMS.Common
{
  public class Inspection
  {
    #region Class Declarations

    public static Inspection Instance = new Inspection();
    public IInspect Publish;

    #endregion Class Declarations

    #region Public Methods

    public static void Track(string uniqueness, INSPECTION eInspection, string description)
    {
      // no trace for server heart beating
      if (uniqueness == "InspectionQueue")
        return;

      if (Instance.Publish != null)
        Instance.Publish.Process(InspectEventArgs.New(uniqueness, eInspection, description));
    }

    #endregion Public Methods
  }
}
