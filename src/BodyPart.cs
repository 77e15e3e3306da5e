/// <summary>
/// Names the four body regions: head, torso, arms and legs.
/// </summary>
public enum BodyPart
{
    Head,
    Torso,
    Arms,
    Legs,
}
