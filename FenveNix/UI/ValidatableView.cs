/*
 * Base view whose ValidateView fails by default with an error message. Derived views can override
 * it to do real validation.
 */
using System;
using Object = System.Object;

namespace FenveNix.UI
{
    public class ValidatableView : View
    {
        public virtual bool ValidateView(out string validationError, bool goBack = false, bool goFowardOnly = false)
        {
            validationError = "Validation was not implemented for this view!";
            return false;
        }
    }
}
