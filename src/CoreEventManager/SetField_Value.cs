/*
 * Records one field edit: the control number with its old and new values, plus EnclNoInternal and
 * SerieNo read from the given form at construction, so form must not be null.
 */
namespace CoreEventManager
{

    public class SetField_Value
    {
        public object previous_value;
        public object new_value;
        public long   controlNo;
        public long   enclNoInternal;
        public long   serieNo;

        public SetField_Value(object _previous_value, object _new_value, long _controlNo, CoreFormModel.Form form)
        {
            previous_value = _previous_value;
            new_value      = _new_value     ;
            controlNo      = _controlNo     ;
            enclNoInternal = form.EnclNoInternal;
            serieNo        = form.SerieNo;
        }
    }
}
