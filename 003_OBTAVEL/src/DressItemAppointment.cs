/// <summary>
/// Which character a dress item suits: Hippo, George, or everyone.
/// </summary>
public enum DressItemAppointment
{
    ForHippo,
    ForGeorge,
    ForAll,
}
