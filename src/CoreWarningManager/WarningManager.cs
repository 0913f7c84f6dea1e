using System;

namespace CoreWarningManager
{
    /// <summary>
    /// Classe base para o WarningFormManager. Ela possuirá um Singleton, junto com os métodos necessários para realizar 
    /// as ações relativas até a troca de forma. Em EnterpriseManager, existirão métodos que verificam a possibilidade 
    /// de trocar de forma e se o filtro está configurado (para realizar a troca), chamando métodos abstratos, que nesse
    /// caso são desempenhados por esse objeto.
    /// </summary>
    public class WarningManager
    {
        #region Singleton
        /// <summary>
        /// Instancia do WarningFormManager (versão Portal)
        /// </summary>
        protected static WarningManager instance;

        /// <summary>
        /// Esse construtor precisa ser protegido por conta do padrão Singleton
        /// </summary>
        protected WarningManager()
        {

        }

        /// <summary>
        /// Função de reinicialização do WarningManager
        /// </summary>
        public virtual void ReInitialize()
        {

        }

        /// <summary>
        /// Método que retorna os dados do Warning e Error Provider da Form requisitada (no caso aqui, essa informação
        /// não seria empregada, por se tratar de um Warning e Error da própria página em si)
        /// </summary>
        /// <param name="formNo">Código de identificação da Form</param>
        /// <param name="multNo">Mult No (definido em FormVariables)</param>
        public virtual FormWarningType GetWarningType(long formNo, long multNo)
        {
            // The base version reports no problem for every formNo and multNo, so a form is never
            // flagged unless a subclass overrides this method.
            return FormWarningType.NONE;
        }

        /// <summary>
        /// Método que atualiza a tela atual (no caso aqui, essa informação não seria empregada, por se tratar de um
        /// Warning e Error da própria página em si)
        /// </summary>
        public virtual void UpdateCurrentForm()
        {
            
        }

        /// <summary>
        /// Método que atualiza a tela que contém o formNo (código de identificação da Form) e o multNo (multNo definido
        /// na aba Form Variables do GeneXus), e também o pageNo (que basicamente é o número da Tab, no caso de a Form
        /// estar dentro de um DynTabs) recebidos como parâmetro (no caso aqui, essa informação não seria empregada, por
        /// se tratar de um Warning e Error da própria página em si)
        /// </summary>
        /// <param name="formNo">Código de identificação da Form</param>
        /// <param name="multNo">Mult No (definido em FormVariables)</param>
        /// <param name="pageNo">Número da Tab da DynTabs no qual essa Form está presente.</param>
        public virtual void UpdateCurrentForm(long formNo, long multNo, long pageNo)
        {
            
        }

        /// <summary>
        /// Função que gera o texto que irá substituir o atual tooltip (que aparece quando colocamos o mouse em cima das tabs
        /// do genexus).
        /// </summary>
        /// <param name="formNo">Código da Form</param>
        /// <param name="multNo">Mult No</param>
        /// <returns>Novo Header para a Alternative Text</returns>
        public virtual String GetWarningTooltip(long formNo, long multNo)
        {
            // An empty string is the base result for every form; callers that build the tab
            // tooltip from this value get no extra header text unless a subclass supplies one.
            return "";
        }

        /// <summary>
        /// Esse método será responsável por atualizar o Worksheets Navigation do Enterprise Manager, caso a opção 
        /// WarningFormManager seja TabItemMenu (nesse caso, o WarningFormManager_Portal ficaria em um método vazio).
        /// </summary>
        public virtual void UpdateTabItemToWorksheets() { }

        /// <summary>
        /// Método que retorna o Singleton do Warning Form Manager
        /// </summary>
        public static WarningManager Instance
        {
            // Nothing in this class ever assigns instance, so this getter returns null until a
            // derived class sets the protected field; callers must not assume a non-null value.
            get
            {
                // The protected constructor means only a subclass can create the object and fill
                // instance, and that subclass's overrides then answer every query made through
                // Instance.
                return instance;
            }
        }
        #endregion

        /// <summary>
        /// Enumerator que armazena o tipo de conteúdo detectado na Form: Erro, Warning ou Nada.
        /// </summary>
        public enum FormWarningType
        {
            /// <summary>
            /// NONE is the first member, so it is also the enum's default value (0), matching what
            /// the base GetWarningType returns.
            /// </summary>
            NONE,
            /// <summary>
            /// The enum declares ERROR before WARNING; code that compares or sorts these values
            /// depends on this order, so reordering the members changes their numeric values.
            /// </summary>
            ERROR,
            WARNING
        }

    }

    

}
