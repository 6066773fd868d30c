// Stand-in for Easy Save 2's ES2Type: the base of a user type that writes and reads one class's fields
// through ES2Writer / ES2Reader (the project's ES2UserType_StagePlayInfo derives from it).
public abstract class ES2Type
{
	/// <summary>Writes the object's fields into the writer (under tags the type chooses).</summary>
	public abstract void Write(object data, ES2Writer writer);

	/// <summary>Fills the given object's fields from the reader.</summary>
	public abstract void Read(ES2Reader reader, object c);
}
