/*
 * Page handlers for a numbered form, one class per page: eleven P_BJA subclasses named for pages
 * 13 to 23 and three P_BR subclasses named for pages 1 to 3, each overriding the same lifecycle
 * hooks of its base. When a page is prepared, PreProcessForm may clear and lock, or unlock, one
 * checkbox depending on whether the start year equals PageNo, then runs the base step and the
 * page's own UpdatePage method. When a control changes, ProcessControl always lets the base handle
 * it first, then toggles a checkbox group, updates a description, or reruns the page update if the
 * control number is in that page's list. Control numbers are per page: the P_BJA prefixes step by
 * 5000 from 630060000, and the P_BR prefixes step by 5000 from 586000000. Right-clicks are
 * forwarded to the button-click handler, and every override returns 0.
 */
using WinSkattMainClass;
using CoreFormModel;

namespace Forms
{
    /// <summary>
    /// Handler for page 13; all its control numbers start with 630060, and the page 14 to 23
    /// classes below repeat this layout with their own prefix.
    /// </summary>
    public class P_BJA_13 : P_BJA
    {
        /// <summary>
        /// Both numbers are passed unchanged to the base, which exposes the page number used below
        /// as PageNo.
        /// </summary>
        public P_BJA_13(long pageNo, long multNo) : base(pageNo, multNo) { }

        /// <summary>
        /// Order matters here: the start-year check runs first, then the base preparation, then
        /// UpdatePage13, so the update sees the checkbox state set above together with whatever the
        /// base step has done.
        /// </summary>
        public override int PreProcessForm()
        {
            // When IsFarProcess is true, the whole start-year block is skipped and control
            // 630060009 keeps whatever enabled and checked state it already had.
            if (!IsFarProcess)
            {
                // Starts at 0 and is filled in through the ref parameter; if SetStartYear leaves
                // it untouched, the comparison below is made against 0.
                long startYearNo = 0;
                // Rörelse i Sverige samt utomlands, (tidigare än startåret)
                SetStartYear(ref startYearNo);
                // Example: if startYearNo comes back as 5 and PageNo is 5, the checkbox is cleared
                // and disabled; if startYearNo is 4, it is only re-enabled and keeps its current
                // checked state.
                if (startYearNo == PageNo)
                {
                    // The box is cleared before it is disabled, so a page that matches the start
                    // year never keeps a checked but locked box; the else branch does not touch
                    // the checked state.
                    CheckBoxSetStatus(630060009L, false);
                    // Rörelse i Sverige
                    EnableControl(630060009L, false);
                }
                else
                    // Rörelse i Sverige
                    EnableControl(630060009L, true);
            }

            // The base return value is ignored; this override reports 0 whatever the base returns.
            base.PreProcessForm();

            // Uppdatera sida 13
            UpdatePage13();

            return 0;
        }

        /// <summary>
        /// Adds nothing to the base step beyond discarding its result and returning 0.
        /// </summary>
        public override int PostProcessForm()
        {
            base.PostProcessForm();

            // Handled in base

            return 0;
        }

        /// <summary>
        /// Every control first goes through base.ProcessControl; numbers missing from the switch
        /// below, such as 630060016, get only that base handling and no page update.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                // Only this control triggers UpdateVerksamhet, and it is given the control number
                // so the shared helper can tell which page's field changed.
                case 630060002L:
                    // Beskriv ytterligare rörelse
                    UpdateVerksamhet(controlNo);
                    break;
                // The pair is passed explicitly, so adding a third member means adding it both as
                // a case label and as an argument; no page update follows the toggle here.
                case 630060003L:
                case 630060004L:
                    ToggleCheckBoxStatusX(controlNo, 630060003L, 630060004L);
                    break;
                // Any change to one of these sixteen controls reruns the full page 13 update,
                // including 630060009, whose enabled state depends on the start year.
                case 630060009L:
                case 630060010L:
                case 630060011L:
                case 630060012L:
                case 630060013L:
                case 630060014L:
                case 630060015L:
                case 630060017L:
                case 630060018L:
                case 630060019L:
                case 630060020L:
                case 630060021L:
                case 630060022L:
                case 630060023L:
                case 630060024L:
                case 630060025L:
                    UpdatePage13();
                    break;
            }

            return 0;
        }

        /// <summary>
        /// The menu choice is ignored; a right-click is treated exactly like a click on the same
        /// control.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice) { ProcessButtonClicked(controlNo); return 0; }
    }
    /// <summary>
    /// Same layout as page 13, with control numbers under 630065.
    /// </summary>
    public class P_BJA_14 : P_BJA
    {
        public P_BJA_14(long pageNo, long multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            // Skipped entirely when IsFarProcess is true, leaving 630065009 as it was.
            if (!IsFarProcess)
            {
                long startYearNo = 0;
                // Rörelse i Sverige samt utomlands, (tidigare än startåret)
                SetStartYear(ref startYearNo);
                // Clears and locks 630065009 only on the start-year page; on any other page it is
                // unlocked without changing its checked state.
                if (startYearNo == PageNo)
                {
                    CheckBoxSetStatus(630065009L, false);
                    // Rörelse i Sverige
                    EnableControl(630065009L, false);
                }
                else
                    // Rörelse i Sverige
                    EnableControl(630065009L, true);
            }

            // Runs after the start-year step so UpdatePage14 below works on the state left by both
            // steps.
            base.PreProcessForm();

            // Uppdatera sida 14
            UpdatePage14();

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            // Handled in base

            return 0;
        }

        /// <summary>
        /// Base handling comes first for every control; only the numbers listed below add
        /// page-specific work.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                case 630065002L:
                    // Beskriv ytterligare rörelse
                    UpdateVerksamhet(controlNo);
                    break;
                // The two-member group is named in the call itself and is not followed by a page
                // update.
                case 630065003L:
                case 630065004L:
                    ToggleCheckBoxStatusX(controlNo, 630065003L, 630065004L);
                    break;
                // Each of these reruns UpdatePage14; 630065016 is not listed and gets only the
                // base handling.
                case 630065009L:
                case 630065010L:
                case 630065011L:
                case 630065012L:
                case 630065013L:
                case 630065014L:
                case 630065015L:
                case 630065017L:
                case 630065018L:
                case 630065019L:
                case 630065020L:
                case 630065021L:
                case 630065022L:
                case 630065023L:
                case 630065024L:
                case 630065025L:
                    UpdatePage14();
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Right-click ignores choice and falls through to the click handler.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice) { ProcessButtonClicked(controlNo); return 0; }
    }
    /// <summary>
    /// Same layout as page 13, with control numbers under 630070.
    /// </summary>
    public class P_BJA_15 : P_BJA
    {
        public P_BJA_15(long pageNo, long multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            // With IsFarProcess set, 630070009 is neither cleared nor enabled or disabled here.
            if (!IsFarProcess)
            {
                long startYearNo = 0;
                // Rörelse i Sverige samt utomlands, (tidigare än startåret)
                SetStartYear(ref startYearNo);
                // On the start-year page the box is cleared and locked; elsewhere it is only
                // unlocked.
                if (startYearNo == PageNo)
                {
                    CheckBoxSetStatus(630070009L, false);
                    // Rörelse i Sverige
                    EnableControl(630070009L, false);
                }
                else
                    // Rörelse i Sverige
                    EnableControl(630070009L, true);
            }

            // Base preparation sits between the checkbox step and UpdatePage15, matching the other
            // pages.
            base.PreProcessForm();

            // Uppdatera sida 15
            UpdatePage15();

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            // Handled in base

            return 0;
        }

        /// <summary>
        /// Base handling runs first; the switch then adds work only for this page's listed numbers.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                case 630070002L:
                    // Beskriv ytterligare rörelse
                    UpdateVerksamhet(controlNo);
                    break;
                // Toggle of the two-member group; not followed by an update.
                case 630070003L:
                case 630070004L:
                    ToggleCheckBoxStatusX(controlNo, 630070003L, 630070004L);
                    break;
                // Changes here refresh page 15 through UpdatePage15.
                case 630070009L:
                case 630070010L:
                case 630070011L:
                case 630070012L:
                case 630070013L:
                case 630070014L:
                case 630070015L:
                case 630070017L:
                case 630070018L:
                case 630070019L:
                case 630070020L:
                case 630070021L:
                case 630070022L:
                case 630070023L:
                case 630070024L:
                case 630070025L:
                    UpdatePage15();
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Right-click is routed to the click handler; choice is unused.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice) { ProcessButtonClicked(controlNo); return 0; }
    }
    /// <summary>
    /// Same layout as page 13, with control numbers under 630075, but its update list also includes
    /// 630075028.
    /// </summary>
    public class P_BJA_16 : P_BJA
    {
        public P_BJA_16(long pageNo, long multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            // The start-year block applies only when IsFarProcess is false.
            if (!IsFarProcess)
            {
                long startYearNo = 0;
                // Rörelse i Sverige samt utomlands, (tidigare än startåret)
                SetStartYear(ref startYearNo);
                // Clears and locks 630075009 only when the start year equals PageNo.
                if (startYearNo == PageNo)
                {
                    CheckBoxSetStatus(630075009L, false);
                    // Rörelse i Sverige
                    EnableControl(630075009L, false);
                }
                else
                    // Rörelse i Sverige
                    EnableControl(630075009L, true);
            }

            // Base step runs before UpdatePage16 so the update works on prepared state.
            base.PreProcessForm();

            // Uppdatera sida 16
            UpdatePage16();

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            // Handled in base

            return 0;
        }

        /// <summary>
        /// Base handling first, then this page's own dispatch.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                case 630075002L:
                    // Beskriv ytterligare rörelse
                    UpdateVerksamhet(controlNo);
                    break;
                // Two-member toggle group without a following update.
                case 630075003L:
                case 630075004L:
                    ToggleCheckBoxStatusX(controlNo, 630075003L, 630075004L);
                    break;
                // Reruns UpdatePage16 for each listed control, including 630075028, which has no
                // counterpart in the page 13, 14 or 15 lists.
                case 630075009L:
                case 630075010L:
                case 630075011L:
                case 630075012L:
                case 630075013L:
                case 630075014L:
                case 630075015L:
                case 630075017L:
                case 630075018L:
                case 630075019L:
                case 630075020L:
                case 630075021L:
                case 630075022L:
                case 630075023L:
                case 630075024L:
                case 630075025L:
                case 630075028L:
                    UpdatePage16();
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Right-click ignores choice and reuses the click handler.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice) { ProcessButtonClicked(controlNo); return 0; }
    }
    /// <summary>
    /// Same layout as page 13, with control numbers under 630080.
    /// </summary>
    public class P_BJA_17 : P_BJA
    {
        public P_BJA_17(long pageNo, long multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            // Skipped when IsFarProcess is true.
            if (!IsFarProcess)
            {
                long startYearNo = 0;
                // Rörelse i Sverige samt utomlands, (tidigare än startåret)
                SetStartYear(ref startYearNo);
                // Equal start year and page: clear and lock 630080009; otherwise unlock only.
                if (startYearNo == PageNo)
                {
                    CheckBoxSetStatus(630080009L, false);
                    // Rörelse i Sverige
                    EnableControl(630080009L, false);
                }
                else
                    // Rörelse i Sverige
                    EnableControl(630080009L, true);
            }

            // Base preparation precedes UpdatePage17.
            base.PreProcessForm();

            // Uppdatera sida 17
            UpdatePage17();

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            // Handled in base

            return 0;
        }

        /// <summary>
        /// Base handling first; unlisted numbers such as 630080016 stop there.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                case 630080002L:
                    // Beskriv ytterligare rörelse
                    UpdateVerksamhet(controlNo);
                    break;
                // Toggle for the two-member group; no update follows.
                case 630080003L:
                case 630080004L:
                    ToggleCheckBoxStatusX(controlNo, 630080003L, 630080004L);
                    break;
                // These controls refresh the page through UpdatePage17.
                case 630080009L:
                case 630080010L:
                case 630080011L:
                case 630080012L:
                case 630080013L:
                case 630080014L:
                case 630080015L:
                case 630080017L:
                case 630080018L:
                case 630080019L:
                case 630080020L:
                case 630080021L:
                case 630080022L:
                case 630080023L:
                case 630080024L:
                case 630080025L:
                    UpdatePage17();
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Right-click is routed to the click handler.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice) { ProcessButtonClicked(controlNo); return 0; }
    }
    /// <summary>
    /// Same layout as page 13, with control numbers under 630085.
    /// </summary>
    public class P_BJA_18 : P_BJA
    {
        public P_BJA_18(long pageNo, long multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            // Runs only when IsFarProcess is false.
            if (!IsFarProcess)
            {
                long startYearNo = 0;
                // Rörelse i Sverige samt utomlands, (tidigare än startåret)
                SetStartYear(ref startYearNo);
                // On the start-year page 630085009 is cleared then locked; on others it is
                // unlocked and keeps its value.
                if (startYearNo == PageNo)
                {
                    CheckBoxSetStatus(630085009L, false);
                    // Rörelse i Sverige
                    EnableControl(630085009L, false);
                }
                else
                    // Rörelse i Sverige
                    EnableControl(630085009L, true);
            }

            // Base step sits between the checkbox step and UpdatePage18.
            base.PreProcessForm();

            // Uppdatera sida 18
            UpdatePage18();

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            // Handled in base

            return 0;
        }

        /// <summary>
        /// Base handling always runs before the switch.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                case 630085002L:
                    // Beskriv ytterligare rörelse
                    UpdateVerksamhet(controlNo);
                    break;
                // Two-member toggle group, no page update afterwards.
                case 630085003L:
                case 630085004L:
                    ToggleCheckBoxStatusX(controlNo, 630085003L, 630085004L);
                    break;
                // Any of these reruns UpdatePage18.
                case 630085009L:
                case 630085010L:
                case 630085011L:
                case 630085012L:
                case 630085013L:
                case 630085014L:
                case 630085015L:
                case 630085017L:
                case 630085018L:
                case 630085019L:
                case 630085020L:
                case 630085021L:
                case 630085022L:
                case 630085023L:
                case 630085024L:
                case 630085025L:
                    UpdatePage18();
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Right-click ignores choice and calls the click handler.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice) { ProcessButtonClicked(controlNo); return 0; }
    }
    /// <summary>
    /// Same layout as page 13, with control numbers under 630090.
    /// </summary>
    public class P_BJA_19 : P_BJA
    {
        public P_BJA_19(long pageNo, long multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            // Skipped when IsFarProcess is true.
            if (!IsFarProcess)
            {
                long startYearNo = 0;
                // Rörelse i Sverige samt utomlands, (tidigare än startåret)
                SetStartYear(ref startYearNo);
                // Clear and lock 630090009 only when the start year equals PageNo.
                if (startYearNo == PageNo)
                {
                    CheckBoxSetStatus(630090009L, false);
                    // Rörelse i Sverige
                    EnableControl(630090009L, false);
                }
                else
                    // Rörelse i Sverige
                    EnableControl(630090009L, true);
            }

            // Base preparation precedes UpdatePage19.
            base.PreProcessForm();

            // Uppdatera sida 19
            UpdatePage19();

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            // Handled in base

            return 0;
        }

        /// <summary>
        /// Base handling first, then page-specific dispatch.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                case 630090002L:
                    // Beskriv ytterligare rörelse
                    UpdateVerksamhet(controlNo);
                    break;
                // Two-member toggle; no update follows.
                case 630090003L:
                case 630090004L:
                    ToggleCheckBoxStatusX(controlNo, 630090003L, 630090004L);
                    break;
                // These controls rerun UpdatePage19.
                case 630090009L:
                case 630090010L:
                case 630090011L:
                case 630090012L:
                case 630090013L:
                case 630090014L:
                case 630090015L:
                case 630090017L:
                case 630090018L:
                case 630090019L:
                case 630090020L:
                case 630090021L:
                case 630090022L:
                case 630090023L:
                case 630090024L:
                case 630090025L:
                    UpdatePage19();
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Right-click reuses the click handler; choice is unused.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice) { ProcessButtonClicked(controlNo); return 0; }
    }
    /// <summary>
    /// Same layout as page 13, with control numbers under 630095; like page 16, its update list
    /// also includes a 028 control.
    /// </summary>
    public class P_BJA_20 : P_BJA
    {
        public P_BJA_20(long pageNo, long multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            // The start-year block runs only when IsFarProcess is false.
            if (!IsFarProcess)
            {
                long startYearNo = 0;
                // Rörelse i Sverige samt utomlands, (tidigare än startåret)
                SetStartYear(ref startYearNo);
                // On the start-year page 630095009 is cleared and locked; elsewhere only unlocked.
                if (startYearNo == PageNo)
                {
                    CheckBoxSetStatus(630095009L, false);
                    // Rörelse i Sverige
                    EnableControl(630095009L, false);
                }
                else
                    // Rörelse i Sverige
                    EnableControl(630095009L, true);
            }

            // Base step comes before UpdatePage20.
            base.PreProcessForm();

            // Uppdatera sida 20
            UpdatePage20();

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            // Handled in base

            return 0;
        }

        /// <summary>
        /// Base handling runs first for every control.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                case 630095002L:
                    // Beskriv ytterligare rörelse
                    UpdateVerksamhet(controlNo);
                    break;
                // Two-member toggle group with no following update.
                case 630095003L:
                case 630095004L:
                    ToggleCheckBoxStatusX(controlNo, 630095003L, 630095004L);
                    break;
                // Reruns UpdatePage20, including 630095028, which the page 13 list lacks.
                case 630095009L:
                case 630095010L:
                case 630095011L:
                case 630095012L:
                case 630095013L:
                case 630095014L:
                case 630095015L:
                case 630095017L:
                case 630095018L:
                case 630095019L:
                case 630095020L:
                case 630095021L:
                case 630095022L:
                case 630095023L:
                case 630095024L:
                case 630095025L:
                case 630095028L:
                    UpdatePage20();
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Right-click is forwarded to the click handler.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice) { ProcessButtonClicked(controlNo); return 0; }
    }
    /// <summary>
    /// Same layout as page 13, with control numbers under 630100.
    /// </summary>
    public class P_BJA_21 : P_BJA
    {
        public P_BJA_21(long pageNo, long multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            // Skipped when IsFarProcess is true.
            if (!IsFarProcess)
            {
                long startYearNo = 0;
                // Rörelse i Sverige samt utomlands, (tidigare än startåret)
                SetStartYear(ref startYearNo);
                // Equal start year and page clears and locks 630100009; otherwise it is only
                // unlocked.
                if (startYearNo == PageNo)
                {
                    CheckBoxSetStatus(630100009L, false);
                    // Rörelse i Sverige
                    EnableControl(630100009L, false);
                }
                else
                    // Rörelse i Sverige
                    EnableControl(630100009L, true);
            }

            // Base preparation precedes UpdatePage21.
            base.PreProcessForm();

            // Uppdatera sida 21
            UpdatePage21();

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            // Handled in base

            return 0;
        }

        /// <summary>
        /// Base handling first; the switch adds only this page's work.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                case 630100002L:
                    // Beskriv ytterligare rörelse
                    UpdateVerksamhet(controlNo);
                    break;
                // Two-member toggle; no update afterwards.
                case 630100003L:
                case 630100004L:
                    ToggleCheckBoxStatusX(controlNo, 630100003L, 630100004L);
                    break;
                // These controls rerun UpdatePage21.
                case 630100009L:
                case 630100010L:
                case 630100011L:
                case 630100012L:
                case 630100013L:
                case 630100014L:
                case 630100015L:
                case 630100017L:
                case 630100018L:
                case 630100019L:
                case 630100020L:
                case 630100021L:
                case 630100022L:
                case 630100023L:
                case 630100024L:
                case 630100025L:
                    UpdatePage21();
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Right-click ignores choice and calls the click handler.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice) { ProcessButtonClicked(controlNo); return 0; }
    }
    /// <summary>
    /// Same layout as page 13, with control numbers under 630105.
    /// </summary>
    public class P_BJA_22 : P_BJA
    {
        public P_BJA_22(long pageNo, long multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            // Runs only when IsFarProcess is false.
            if (!IsFarProcess)
            {
                long startYearNo = 0;
                // Rörelse i Sverige samt utomlands, (tidigare än startåret)
                SetStartYear(ref startYearNo);
                // Clear and lock 630105009 only on the start-year page.
                if (startYearNo == PageNo)
                {
                    CheckBoxSetStatus(630105009L, false);
                    // Rörelse i Sverige
                    EnableControl(630105009L, false);
                }
                else
                    // Rörelse i Sverige
                    EnableControl(630105009L, true);
            }

            // Base step comes before UpdatePage22.
            base.PreProcessForm();

            // Uppdatera sida 22
            UpdatePage22();

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            // Handled in base

            return 0;
        }

        /// <summary>
        /// Base handling first, then page-specific dispatch.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                case 630105002L:
                    // Beskriv ytterligare rörelse
                    UpdateVerksamhet(controlNo);
                    break;
                // Two-member toggle, not followed by an update.
                case 630105003L:
                case 630105004L:
                    ToggleCheckBoxStatusX(controlNo, 630105003L, 630105004L);
                    break;
                // Any of these reruns UpdatePage22.
                case 630105009L:
                case 630105010L:
                case 630105011L:
                case 630105012L:
                case 630105013L:
                case 630105014L:
                case 630105015L:
                case 630105017L:
                case 630105018L:
                case 630105019L:
                case 630105020L:
                case 630105021L:
                case 630105022L:
                case 630105023L:
                case 630105024L:
                case 630105025L:
                    UpdatePage22();
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Right-click is routed to the click handler.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice) { ProcessButtonClicked(controlNo); return 0; }
    }
    /// <summary>
    /// Same layout as page 13, with control numbers under 630110, the last P_BJA page in this set.
    /// </summary>
    public class P_BJA_23 : P_BJA
    {
        public P_BJA_23(long pageNo, long multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            // Skipped when IsFarProcess is true.
            if (!IsFarProcess)
            {
                long startYearNo = 0;
                // Rörelse i Sverige samt utomlands, (tidigare än startåret)
                SetStartYear(ref startYearNo);
                // On the start-year page 630110009 is cleared and locked; elsewhere only unlocked.
                if (startYearNo == PageNo)
                {
                    CheckBoxSetStatus(630110009L, false);
                    // Rörelse i Sverige
                    EnableControl(630110009L, false);
                }
                else
                    // Rörelse i Sverige
                    EnableControl(630110009L, true);
            }

            // Base preparation precedes UpdatePage23.
            base.PreProcessForm();

            // Uppdatera sida 23
            UpdatePage23();

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            // Handled in base

            return 0;
        }

        /// <summary>
        /// Base handling runs first for every control.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                case 630110002L:
                    // Beskriv ytterligare rörelse
                    UpdateVerksamhet(controlNo);
                    break;
                // Two-member toggle group without a following update.
                case 630110003L:
                case 630110004L:
                    ToggleCheckBoxStatusX(controlNo, 630110003L, 630110004L);
                    break;
                // These controls rerun UpdatePage23.
                case 630110009L:
                case 630110010L:
                case 630110011L:
                case 630110012L:
                case 630110013L:
                case 630110014L:
                case 630110015L:
                case 630110017L:
                case 630110018L:
                case 630110019L:
                case 630110020L:
                case 630110021L:
                case 630110022L:
                case 630110023L:
                case 630110024L:
                case 630110025L:
                    UpdatePage23();
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Right-click ignores choice and reuses the click handler.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice) { ProcessButtonClicked(controlNo); return 0; }
    }
    /// <summary>
    /// First P_BR page, control numbers under 586000; unlike pages 2 and 3 it has no start-year
    /// checkbox and fills a name field on preparation.
    /// </summary>
    public class P_BR_1 : P_BR
    {
        public P_BR_1(long pageNo, long multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            // SetStartYear is called, but startYearNo is not compared afterwards, so no control's
            // enabled state is changed on this page.
            if (!IsFarProcess)
            {
                long startYearNo = 0;
                // Tidigare stadieskatt, Tidigare punktskatt (tidigare redovisningsperiod)
                SetStartYear(ref startYearNo);
            }

            // The base step runs before the name field is written, so SetField is the last write
            // before UpdatePage1.
            base.PreProcessForm();

            // Copies the Name from the shared WinSkattMain instance's BasInfo into control
            // 586000001 each time the page is prepared, passing null as the third argument.
            SetField(586000001L, WinSkattMain.Instance.BasInfo.Name, null);

            UpdatePage1();

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            // Handled in base

            return 0;
        }

        /// <summary>
        /// Base handling first; unlike the P_BJA pages, each toggle here is followed by UpdatePage1
        /// so the page reflects the new checkbox state at once.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                // Two-member group toggled, then the page is updated.
                case 586000003L:
                case 586000004L:
                    ToggleCheckBoxStatusX(controlNo, 586000003L, 586000004L);
                    UpdatePage1();
                    break;
                // Unlike pages 2 and 3, this list includes 586000005 and lacks the 023, 024, 025
                // and 036 controls.
                case 586000005L:
                case 586000010L:
                case 586000011L:
                case 586000013L:
                case 586000014L:
                case 586000015L:
                case 586000016L:
                case 586000017L:
                case 586000018L:
                case 586000019L:
                case 586000020L:
                case 586000021L:
                case 586000022L:
                case 586000030L:
                case 586000032L:
                    UpdatePage1();
                    break;
                // Four-member group: the clicked control and all four members are passed, then the
                // page is updated.
                case 586000045L:
                case 586000046L:
                case 586000047L:
                case 586000048L:
                    ToggleCheckBoxStatusX(controlNo, 586000045L, 586000046L, 586000047L, 586000048L);
                    UpdatePage1();
                    break;
                // A second run of controls that also rerun UpdatePage1; it could share the case
                // above without changing behavior.
                case 586000050L:
                case 586000051L:
                case 586000053L:
                case 586000054L:
                case 586000056L:
                case 586000057L:
                case 586000058L:
                    UpdatePage1();
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Right-click ignores choice and calls the click handler.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice) { ProcessButtonClicked(controlNo); return 0; }
    }
    /// <summary>
    /// Second P_BR page, control numbers under 586005, with a start-year checkbox at 586005925.
    /// </summary>
    public class P_BR_2 : P_BR
    {
        public P_BR_2(long pageNo, long multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            // Skipped when IsFarProcess is true, leaving 586005925 as it was.
            if (!IsFarProcess)
            {
                long startYearNo = 0;
                // Tidigare stadieskatt, Tidigare punktskatt (tidigare redovisningsperiod)
                SetStartYear(ref startYearNo);
                // Example: with startYearNo equal to PageNo the box is cleared then locked; with
                // any other value it is unlocked and keeps its checked state.
                if (startYearNo == PageNo)
                {
                    CheckBoxSetStatus(586005925L, false);
                    // Den hemvist som du agerat i tidigare redovisningsperiode eller för åren dessförinnan
                    EnableControl(586005925L, false);
                }
                else
                    // Den hemvist som du agerat i tidigare redovisningsperiode eller för åren dessförinnan
                    EnableControl(586005925L, true);
            }

            // Base step runs between the checkbox step and UpdatePage2.
            base.PreProcessForm();

            UpdatePage2();

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            // Handled in base

            return 0;
        }

        /// <summary>
        /// Base handling first, then page-specific dispatch for the listed numbers.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                // Two-member group toggled, then the page is updated.
                case 586005003L:
                case 586005004L:
                    ToggleCheckBoxStatusX(controlNo, 586005003L, 586005004L);
                    UpdatePage2();
                    break;
                // 586005925 is included, so changing the start-year checkbox reruns UpdatePage2 as
                // well.
                case 586005010L:
                case 586005011L:
                case 586005013L:
                case 586005014L:
                case 586005015L:
                case 586005016L:
                case 586005017L:
                case 586005018L:
                case 586005019L:
                case 586005020L:
                case 586005021L:
                case 586005022L:
                case 586005023L:
                case 586005024L:
                case 586005025L:
                case 586005036L:
                case 586005050L:
                case 586005051L:
                case 586005053L:
                case 586005054L:
                case 586005056L:
                case 586005057L:
                case 586005058L:
                case 586005925L:
                    UpdatePage2();
                    break;
                // Four-member group toggled, then the page is updated.
                case 586005045L:
                case 586005046L:
                case 586005047L:
                case 586005048L:
                    ToggleCheckBoxStatusX(controlNo, 586005045L, 586005046L, 586005047L, 586005048L);
                    UpdatePage2();
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Right-click is routed to the click handler.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice) { ProcessButtonClicked(controlNo); return 0; }
    }
    /// <summary>
    /// Third P_BR page, same layout as page 2, with control numbers under 586010 and a start-year
    /// checkbox at 586010925.
    /// </summary>
    public class P_BR_3 : P_BR
    {
        public P_BR_3(long pageNo, long multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            // Runs only when IsFarProcess is false.
            if (!IsFarProcess)
            {
                long startYearNo = 0;
                // Tidigare stadieskatt, Tidigare punktskatt (tidigare redovisningsperiod)
                SetStartYear(ref startYearNo);
                // Clear and lock 586010925 only when the start year equals PageNo; otherwise
                // unlock it without changing its value.
                if (startYearNo == PageNo)
                {
                    CheckBoxSetStatus(586010925L, false);
                    // Den hemvist som du agerat i tidigare redovisningsperiode eller för åren dessförinnan
                    EnableControl(586010925L, false);
                }
                else
                    // Den hemvist som du agerat i tidigare redovisningsperiode eller för åren dessförinnan
                    EnableControl(586010925L, true);
            }

            // Base preparation precedes UpdatePage3.
            base.PreProcessForm();

            UpdatePage3();

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            // Handled in base

            return 0;
        }

        /// <summary>
        /// Base handling first for every control.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                // Two-member group toggled, then the page is updated.
                case 586010003L:
                case 586010004L:
                    ToggleCheckBoxStatusX(controlNo, 586010003L, 586010004L);
                    UpdatePage3();
                    break;
                // Includes 586010925, so the start-year checkbox also reruns UpdatePage3.
                case 586010010L:
                case 586010011L:
                case 586010013L:
                case 586010014L:
                case 586010015L:
                case 586010016L:
                case 586010017L:
                case 586010018L:
                case 586010019L:
                case 586010020L:
                case 586010021L:
                case 586010022L:
                case 586010023L:
                case 586010024L:
                case 586010025L:
                case 586010036L:
                case 586010050L:
                case 586010051L:
                case 586010053L:
                case 586010054L:
                case 586010056L:
                case 586010057L:
                case 586010058L:
                case 586010925L:
                    UpdatePage3();
                    break;
                // Four-member group toggled, then the page is updated.
                case 586010045L:
                case 586010046L:
                case 586010047L:
                case 586010048L:
                    ToggleCheckBoxStatusX(controlNo, 586010045L, 586010046L, 586010047L, 586010048L);
                    UpdatePage3();
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Right-click ignores choice and reuses the click handler.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice) { ProcessButtonClicked(controlNo); return 0; }
    }
}
