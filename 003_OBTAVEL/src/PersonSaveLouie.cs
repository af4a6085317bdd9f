/*
 * Declares a person type that adds nothing to PersonBase's behaviour.
 */
using OBTAVEL;

public class PersonSaveLouie : PersonBase
{

}
