/*
 * Defines the kinds of recorded edits and an Action record that pairs one kind with an untyped
 * payload, which EventManager stores for undo and redo.
 */
namespace CoreEventManager
{
    public enum ActionType
    {
        SET_FIELD,
        NOTE_TREE_CHANGE,
        NOTE_TREE_DELETE,
        FORM_TREE_CHANGE,
        FORM_TREE_DELETE
    }

    public class Action
    {
        public object value;
        public ActionType type;

        public Action(ActionType _type, object _value)
        {
            type = _type;
            value = _value;
        }
    }
}
