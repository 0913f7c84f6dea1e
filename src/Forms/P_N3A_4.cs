/*
 * Page class that adds no behaviour of its own. Each override calls the P_N3A base handler and
 * returns 0. The right-click handler passes the control number to ProcessButtonClicked and does
 * not use choice.
 */
namespace Forms {
    using CoreFormModel;
    
    
    public class P_N3A_4 : P_N3A {
        
        public P_N3A_4(long pageNo, long multNo) : 
                base(pageNo, multNo) {
        }
        
        public override int PreProcessForm() {
            base.PreProcessForm();
            return 0;
        }
        
        public override int PostProcessForm() {
            base.PostProcessForm();
            return 0;
        }
        
        public override int ProcessControl(long controlNo) {
            base.ProcessControl(controlNo);
            return 0;
        }
        
        public override int ProcessRightMouseButtonDown(long controlNo, long choice) {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
    }
}
