/*
 * Page two of a P_BJB form, handled like page one but for controls 530005021–530005802, with
 * recalculation through Updatepage2. This class calls Updatepage2 only from ProcessControl,
 * because its PreProcessForm runs nothing but the base preprocessing. The listed controls are
 * triples ending in 1–3 for every ten from 530005021 to 530005321. They also include triples
 * ending in 6–8 at 530005126, 530005146, 530005176, 530005206, 530005236, 530005266, 530005296 and
 * 530005316, plus the triple 530005800–530005802.
 */
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreSharedResources;
using CoreSharedResources.Dialogs;
using CoreDataBase;
using CoreMainForm;
using System.Windows;
using ActiproSoftware.Windows.Controls.Ribbon;

namespace Forms
{
  public class P_BJB_2 : P_BJB
  {
    public P_BJB_2(
      long pageNo,
      long multNo)
      : base(pageNo, multNo)
    {
    }

    public override int PreProcessForm()
    {
      base.PreProcessForm();
      // Opening this page runs no Updatepage2, unlike page one, which calls Updatepage1 at this
      // point.
      return 0;
    }

    public override int PostProcessForm()
    {
      base.PostProcessForm();
      return 0;
    }

    public override int ProcessControl(
      long controlNo)
    {
      base.ProcessControl(controlNo);
      // All labels fit in an int, so the cast loses nothing; unlisted controls such as 530005136
      // fall through without a recalculation, so a new input here needs its own case label.
      switch ((int)controlNo)
      {
        case 530005021:
        case 530005022:
        case 530005023:
        case 530005031:
        case 530005032:
        case 530005033:
        case 530005041:
        case 530005042:
        case 530005043:
        case 530005051:
        case 530005052:
        case 530005053:
        case 530005061:
        case 530005062:
        case 530005063:
        case 530005071:
        case 530005072:
        case 530005073:
        case 530005081:
        case 530005082:
        case 530005083:
        case 530005091:
        case 530005092:
        case 530005093:
        case 530005101:
        case 530005102:
        case 530005103:
        case 530005111:
        case 530005112:
        case 530005113:
        case 530005121:
        case 530005122:
        case 530005123:
        case 530005126:
        case 530005127:
        case 530005128:
        case 530005131:
        case 530005132:
        case 530005133:
        case 530005141:
        case 530005142:
        case 530005143:
        case 530005146:
        case 530005147:
        case 530005148:
        case 530005151:
        case 530005152:
        case 530005153:
        case 530005161:
        case 530005162:
        case 530005163:
        case 530005171:
        case 530005172:
        case 530005173:
        case 530005176:
        case 530005177:
        case 530005178:
        case 530005181:
        case 530005182:
        case 530005183:
        case 530005191:
        case 530005192:
        case 530005193:
        case 530005201:
        case 530005202:
        case 530005203:
        case 530005206:
        case 530005207:
        case 530005208:
        case 530005211:
        case 530005212:
        case 530005213:
        case 530005221:
        case 530005222:
        case 530005223:
        case 530005231:
        case 530005232:
        case 530005233:
        case 530005236:
        case 530005237:
        case 530005238:
        case 530005241:
        case 530005242:
        case 530005243:
        case 530005251:
        case 530005252:
        case 530005253:
        case 530005261:
        case 530005262:
        case 530005263:
        case 530005266:
        case 530005267:
        case 530005268:
        case 530005271:
        case 530005272:
        case 530005273:
        case 530005281:
        case 530005282:
        case 530005283:
        case 530005291:
        case 530005292:
        case 530005293:
        case 530005296:
        case 530005297:
        case 530005298:
        case 530005301:
        case 530005302:
        case 530005303:
        case 530005311:
        case 530005312:
        case 530005313:
        case 530005316:
        case 530005317:
        case 530005318:
        case 530005321:
        case 530005322:
        case 530005323:
        case 530005800:
        case 530005801:
        case 530005802:
          // Updatepage2 runs once per listed edit, after base.ProcessControl has already handled
          // the control.
          Updatepage2();
          break;


      }
      return 0;
    }

    public override int ProcessRightMouseButtonDown(
      long controlNo,
      long choice)
    {
      // Only controlNo is forwarded, and to the base button-click handler; choice plays no part.
      base.ProcessButtonClicked(controlNo);
      return 0;
    }
  }
}
