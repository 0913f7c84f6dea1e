/*
 * Page one of a P_BJB form: PreProcessForm runs the base preprocessing and then Updatepage1, and
 * ProcessControl reruns Updatepage1 after the base handler whenever one of the listed controls
 * changes. Most listed controls come in triples ending in 1–3 (530000501–530000503,
 * 530000511–530000513 and onward). There are extra triples such as 530000555–530000557,
 * 530000596–530000598 and 530000706–530000708, and a few pairs and singles such as
 * 530000760–530000761 and 530000773. A control missing from the list, such as 530000641, changes
 * its value without a recalculation, so a new input on this page needs its own case label.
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
  public class P_BJB_1 : P_BJB
  {
    public P_BJB_1(
      long pageNo,
      long multNo)
      : base(pageNo, multNo)
    {
    }

    public override int PreProcessForm()
    {
      base.PreProcessForm();


      // Updatepage1 runs only after the base preprocessing has finished, so it sees the state that
      // step leaves behind.
      Updatepage1();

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
      // Every label is below int.MaxValue, so the cast keeps the listed numbers intact; there is
      // no default branch, so unlisted controls get only the base handling.
      switch ((int)controlNo)
      {
        case 530000501:
        case 530000502:
        case 530000503:
        case 530000511:
        case 530000512:
        case 530000513:
        case 530000521:
        case 530000522:
        case 530000523:
        case 530000531:
        case 530000532:
        case 530000533:
        case 530000541:
        case 530000542:
        case 530000543:
        case 530000551:
        case 530000552:
        case 530000553:
        case 530000555:
        case 530000556:
        case 530000557:
        case 530000561:
        case 530000562:
        case 530000563:
        case 530000571:
        case 530000572:
        case 530000573:
        case 530000581:
        case 530000582:
        case 530000583:
        case 530000591:
        case 530000592:
        case 530000593:
        case 530000596:
        case 530000597:
        case 530000598:
        case 530000601:
        case 530000602:
        case 530000603:
        case 530000611:
        case 530000612:
        case 530000613:
        case 530000621:
        case 530000622:
        case 530000623:
        case 530000626:
        case 530000627:
        case 530000628:
        case 530000631:
        case 530000632:
        case 530000633:
        case 530000661:
        case 530000662:
        case 530000663:
        case 530000671:
        case 530000672:
        case 530000673:
        case 530000681:
        case 530000682:
        case 530000683:
        case 530000691:
        case 530000692:
        case 530000693:
        case 530000701:
        case 530000702:
        case 530000703:
        case 530000706:
        case 530000707:
        case 530000708:
        case 530000711:
        case 530000712:
        case 530000713:
        case 530000721:
        case 530000722:
        case 530000723:
        case 530000731:
        case 530000732:
        case 530000733:
        case 530000741:
        case 530000742:
        case 530000743:
        case 530000746:
        case 530000747:
        case 530000748:
        case 530000751:
        case 530000752:
        case 530000753:
        case 530000756:
        case 530000757:
        case 530000758:
        case 530000760:
        case 530000761:
        case 530000773:
        case 530000775:
        case 530000776:
        case 530000777:
        case 530000779:
        case 530000780:
        case 530000781:
        case 530000783:
        case 530000784:
        case 530000785:
        case 530000791:
        case 530000792:
        case 530000793:
        case 530000796:
        case 530000797:
        case 530000798:
        case 530000800:
        case 530000801:
        case 530000802:
          // One recalculation covers every listed control, whichever of them changed, and it runs
          // after base.ProcessControl has handled the edit.
          Updatepage1();
          break;


      }
      return 0;
    }

    public override int ProcessRightMouseButtonDown(
      long controlNo,
      long choice)
    {
      // The right-click is passed on as a base button click for controlNo alone; the choice
      // argument is ignored and 0 is always returned.
      base.ProcessButtonClicked(controlNo);
      return 0;
    }

  }
}
