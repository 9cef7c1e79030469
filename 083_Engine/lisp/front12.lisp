; front12.lisp: the engine front end's program. MCFront12 loads it into its Lisp interpreter,
; registers its .NET helpers in the package front12 (expand-translator-defs, read-with-region-id,
; ...) and then calls the iengine/..., iengine-unstable/... and ibuiltin/... functions below.
;
; Each region of the document (a front node, by handle) gets a node of the dependency manager
; (*depman*) that computes it: the core's action for its RL (translate, compile, evaluate), wrapped
; so the node defines the names the region defines. The NodeMap (*nodes*) keeps the regions in
; document order and scopes, and their computation nodes in the same order.

(in-package "front12")
(use-package "dotnet")

; ---- small helpers

(setf not (lambda (x) (if x nil t)))
(setf list (lambda (lisp.&rest l) l))
(setf empty-list (lambda () (Engine.NodeMap.NewChildCollection)))

(setf *options* (make_hash_table))
(set_hash *options* "16_bit_tags" False)
(setf *protected* (make_hash_table))
(setf *variables* (make_hash_table))
(setf *requests* (make_hash_table))
(setf *permitted* (make_hash_table))
(setf *client-status* (make_hash_table))
(setf *client-count* (make_hash_table))
(setf *fragments* (make_hash_table))
(setf *sync-callbacks* nil)

(setf option (lambda (name) (get_hash *options* name)))

; The head symbol of an RL form, without its tag and labels.
(setf head-of (lambda (tree) (if (atom tree) nil (no_tag_or_labels (car tree)))))

(setf member-p (lambda (x l) (some (lambda (y) (eq x y)) l)))

; Regions that define a name: (define x E), (define (f p ...) E), (global x E), (define-eval x E);
; a spreadsheet's outputs, (define (op_matrix n 1 (list x ...)) E), define x ....
(setf definition-p (lambda (head) (member-p head '(define global define-eval))))

; Regions that set up the document for all others: imports and top-level evaluations.
(setf top-top-p (lambda (head) (member-p head '(import eval-top-top))))

(setf defined-names
  (lambda (tree)
    ((lambda (target)
       (if (atom target)
           (list target)
           (if (eq (head-of target) 'op_matrix) (cdr (car (cdr (cdr (cdr target))))) (list (car target)))))
     (car (cdr tree)))))

; ---- computation nodes

; The core's action for the RL text: its translation, compilation and evaluation. A region that
; defines names is wrapped so its node defines them ("type x", "value x", ...).
(setf core-action
  (lambda (expr tree)
    ((lambda (action)
       (if (definition-p (head-of tree))
           (Engine.DefinitionAction (expand-translator-defs (defined-names tree)) action False)
           action))
     (NewAction *core* expr *engine-id* False (option "symbolic_engine") t))))

; An aggregate is a region whose RL holds %@ (a solve block: (solveblock %@ (find x))): it is
; computed with the RLs of its child regions that are fragments, (fragment E) (the block's guess
; values and constraints), in their order in place of %@. A fragment has no node of its own; a
; change to one computes its aggregate again.
(setf fragment-p (lambda (tree) (eq (head-of tree) 'fragment)))

(setf aggregate-p (lambda (expr) (if expr (Contains expr "%@") nil)))

; A fragment region hears the notices of its aggregate's node, before the aggregate (whose errors
; name it), and has no value of its own. The aggregate's children are kept as last spliced.
(setf fragment-region-p
  (lambda (h) (if (contains_hash *requests* h) (fragment-p (read-with-region-id (get_hash *requests* h))) nil)))

(setf fragments-of
  (lambda (fnode) ((lambda (l) (progn (set_hash *fragments* fnode l) l)) (iengine/children fnode))))

(setf spliced
  (lambda (fnode expr)
    (if (aggregate-p expr)
        (Replace expr "%@"
          (apply strcat
            (mapenum (lambda (c) (if (fragment-region-p c) (strcat " " (get_hash *requests* c)) ""))
                     (fragments-of fnode))))
        expr)))

(setf update-aggregate
  (lambda (h)
    ((lambda (expr) (if (aggregate-p expr) (iengine/update h expr (iengine/get-priority h)) nil))
     (get_hash *requests* h))))

; The region's client hears QUEUE_NOTIFY first: its value is to be computed (again).
(setf make-ce-node
  (lambda (fnode expr priority)
    ((lambda (tree)
       (progn
         (set_hash *requests* fnode expr)
         (if (fragment-p tree)
             (update-aggregate (iengine/parent fnode))
             (progn
               (notify-client fnode Engine.NodeStatus.QUEUE_NOTIFY)
               (if (top-top-p (head-of tree))
                   (NewCENodeTopTop *nodes* fnode priority (empty-list) (core-action (spliced fnode expr) tree))
                   (NewCENode *nodes* fnode priority (empty-list) (core-action (spliced fnode expr) tree)))))))
     (read-with-region-id expr))))

(setf insert-node
  (lambda (h hnew mode expr priority)
    (progn
      (InsertFrontNode *nodes* h hnew mode)
      (if expr (make-ce-node hnew expr priority) nil)
      hnew)))

; The last computation node of region h (or of the regions before it, if it has none).
(setf ce-of (lambda (h) (if (Exists *nodes* h) (GetLastCENode *nodes* h depman.ResolveMode.AT) nil)))

(setf for-ce-nodes
  (lambda (h f)
    (if (Exists *nodes* h) (mapenum f (GetCENodes *nodes* h)) nil)))

; The values of computation node ce: with sync, once it is computed. The dependency mutex is held
; around the call.
(setf ce-values
  (lambda (ce sync)
    ((lambda (m) (unwind-protect (GetAllValues *depman* ce sync) (ReleaseMutex m)))
     (ObtainMutex *depman*))))

(setf region-values
  (lambda (h sync)
    (if (fragment-region-p h) (make_hash_table) ((lambda (ce) (if ce (ce-values ce sync) nil)) (ce-of h)))))

(setf ce-value-at
  (lambda (ce name sync mode)
    ((lambda (m) (unwind-protect (GetValueAt *depman* ce name sync mode nil) (ReleaseMutex m)))
     (ObtainMutex *depman*))))

(setf region-value-at
  (lambda (h name sync mode)
    ((lambda (ce) (if ce (ce-value-at ce name sync mode) nil)) (ce-of h))))

; Node notices of the dependency manager go to the client's node callback, for the region (client)
; the node computes: a node that is ready gives NOTIFY (the region's value can be read), a node
; made invalid QUEUE_NOTIFY (the region computes again).
(setf notify-client
  (lambda (client s)
    (if (if front12.*notify* (iengine/event-callbacks-permitted client) nil)
        (Invoke front12.*notify* client s 0 0 0)
        nil)))

(setf on-node
  (lambda (client h s)
    (progn
      (if (contains_hash *fragments* client)
          (mapenum (lambda (c) (if (fragment-region-p c) (on-node c h s) nil)) (get_hash *fragments* client))
          nil)
      (if (Equals s Engine.NodeStatus.NODE_READY)
          (notify-client client Engine.NodeStatus.NOTIFY)
          (if (Equals s Engine.NodeStatus.NODE_INVALID)
              (notify-client client Engine.NodeStatus.QUEUE_NOTIFY)
              nil)))))

; ---- iengine

(setf iengine/initialize
  (lambda (core engine-id handle-factory)
    (progn
      (setf *core* core)
      (setf *engine-id* engine-id)
      (setf *handle-factory* handle-factory)
      (setf *nodes* (Engine.NodeMap *depman* 0 (Engine.NodeMap.NewScope)))
      (AddNodeCallback *depman* on-node)
      (StartWorkers *depman* 1))))

(setf iengine/add-after
  (lambda (h expr priority hnew) (insert-node h hnew Engine.IMode.AFTER expr priority)))

(setf iengine/add-before
  (lambda (h expr priority hnew) (insert-node h hnew Engine.IMode.BEFORE expr priority)))

(setf iengine/add-child
  (lambda (h expr priority hnew) (insert-node h hnew Engine.IMode.CHILD expr priority)))

(setf iengine/add-region-after
  (lambda (h hnew) (insert-node h hnew Engine.IMode.AFTER nil 0)))

(setf iengine/add-region-before
  (lambda (h hnew) (insert-node h hnew Engine.IMode.BEFORE nil 0)))

; A set value: the region computes the value request (an evaluation, (eval E)) in place of its own
; expression; a definition defines its names with the value of E.
(setf iengine/set-value
  (lambda (h valuespec)
    ((lambda (tree value)
       (iengine/update h
         (ToString
           (if (definition-p (head-of tree))
               (list (car tree) (car (cdr tree)) (if (eq (head-of value) 'eval) (car (cdr value)) value))
               value))
         (iengine/get-priority h)))
     (read-with-region-id (get_hash *requests* h))
     (read-with-region-id valuespec))))

(setf iengine/add-after-and-set
  (lambda (h expr priority valuespec hnew)
    (progn (iengine/add-after h expr priority hnew) (iengine/set-value hnew valuespec) hnew)))

(setf iengine/add-before-and-set
  (lambda (h expr priority valuespec hnew)
    (progn (iengine/add-before h expr priority hnew) (iengine/set-value hnew valuespec) hnew)))

(setf iengine/add-child-and-set
  (lambda (h expr priority valuespec hnew)
    (progn (iengine/add-child h expr priority hnew) (iengine/set-value hnew valuespec) hnew)))

; An aggregate is a region with the given children, each a region of its own.
(setf add-aggregate
  (lambda (h parent children priority hnew mode)
    (progn
      (insert-node h hnew mode parent priority)
      (mapenum (lambda (c) (insert-node hnew (NewHandle *handle-factory*) Engine.IMode.CHILD c priority)) children)
      hnew)))

(setf iengine/add-aggregate-after
  (lambda (h parent children priority hnew) (add-aggregate h parent children priority hnew Engine.IMode.AFTER)))

(setf iengine/add-aggregate-before
  (lambda (h parent children priority hnew) (add-aggregate h parent children priority hnew Engine.IMode.BEFORE)))

(setf iengine/add-aggregate-after-and-set
  (lambda (h parent children priority valuespec hnew)
    (progn (iengine/add-aggregate-after h parent children priority hnew) (iengine/set-value hnew valuespec) hnew)))

(setf iengine/add-aggregate-before-and-set
  (lambda (h parent children priority valuespec hnew)
    (progn (iengine/add-aggregate-before h parent children priority hnew) (iengine/set-value hnew valuespec) hnew)))

(setf iengine/move-after (lambda (h1 h2) (MoveFrontNode *nodes* h1 h2 Engine.IMode.AFTER)))
(setf iengine/move-before (lambda (h1 h2) (MoveFrontNode *nodes* h1 h2 Engine.IMode.BEFORE)))
(setf iengine/adopt (lambda (parent child) (MoveFrontNode *nodes* parent child Engine.IMode.CHILD)))

(setf iengine/remove
  (lambda (h)
    (if (Exists *nodes* h)
        ((lambda (p) (progn (RemoveFrontNode *nodes* h False) (update-aggregate p))) (iengine/parent h))
        nil)))

(setf iengine/update
  (lambda (h expr priority)
    (progn (DeleteCENodes *nodes* h) (make-ce-node h expr priority))))

(setf iengine/replace iengine/update)

(setf iengine/set-priority
  (lambda (h priority) (for-ce-nodes h (lambda (ce) (SetPriority *depman* ce priority)))))

(setf iengine/get-priority
  (lambda (h) ((lambda (ce) (if ce (GetPriority *depman* ce) 0)) (ce-of h))))

(setf iengine/set-auto-calc (lambda (b) (SetAutoCalc *depman* b)))

(setf iengine/set-synchronous-callbacks (lambda (b) (setf *sync-callbacks* b)))
(setf iengine/get-synchronous-callbacks (lambda () *sync-callbacks*))

(setf iengine/get-value-sync (lambda (h) (region-values h t)))
(setf iengine/get-value-async (lambda (h) (region-values h False)))
(setf iengine/peek-value (lambda (h) (region-values h False)))

(setf iengine/get-value-at (lambda (h name) (region-value-at h name t depman.ResolveMode.AT_OR_BEFORE)))
(setf iengine/get-value-at-async (lambda (h name) (region-value-at h name False depman.ResolveMode.AT_OR_BEFORE)))
(setf iengine/get-value-after (lambda (h name) (region-value-at h name t depman.ResolveMode.AT_OR_BEFORE)))
(setf iengine/get-value-after-async (lambda (h name) (region-value-at h name False depman.ResolveMode.AT_OR_BEFORE)))
(setf iengine/get-value-before (lambda (h name) (region-value-at h name t depman.ResolveMode.BEFORE)))
(setf iengine/get-value-before-async (lambda (h name) (region-value-at h name False depman.ResolveMode.BEFORE)))

; The last value of name in the document: as seen at the last region.
(setf last-region
  (lambda ()
    ((lambda (top) (if (_gt (get_Count top) 0) (get_Item top (- (get_Count top) 1)) nil))
     ((lambda (l) (progn (GetTopNodes *nodes* l) l)) (empty-list)))))

(setf iengine/get-last-available
  (lambda (name) ((lambda (h) (if h (region-value-at h name t depman.ResolveMode.AT_OR_BEFORE) nil)) (last-region))))
(setf iengine/get-last-available-async
  (lambda (name) ((lambda (h) (if h (region-value-at h name False depman.ResolveMode.AT_OR_BEFORE) nil)) (last-region))))

(setf iengine/is-bound-at
  (lambda (h name) ((lambda (ce) (if ce (IsBoundAt *depman* ce name) 0)) (ce-of h))))

(setf iengine/treat-as-ready
  (lambda (h) (for-ce-nodes h (lambda (ce) (TreatAsReady *depman* ce)))))

(setf iengine/protect-region-value (lambda (h) (set_hash *protected* h t)))
(setf iengine/is-region-value-protected (lambda (h) (contains_hash *protected* h)))

(setf iengine/children
  (lambda (h) ((lambda (l) (progn (GetChildren *nodes* h l) l)) (empty-list))))
(setf iengine/child-count (lambda (h) (GetChildren *nodes* h nil)))
(setf iengine/child (lambda (h index) (GetChild *nodes* h index)))
(setf iengine/parent (lambda (h) (GetParent *nodes* h)))
(setf iengine/get-top-nodes
  (lambda () ((lambda (l) (progn (GetTopNodes *nodes* l) l)) (empty-list))))

(setf iengine/permit-event-callbacks (lambda (h b) (set_hash *permitted* h b)))
(setf iengine/event-callbacks-permitted
  (lambda (h) (if (contains_hash *permitted* h) (get_hash *permitted* h) t)))

(setf iengine/enable-threading (lambda (b) (if b (StartWorkers *depman* 1) (StopWorkers *depman*))))
(setf iengine/start-workers (lambda () (StartWorkers *depman* (if (_gt (GetNumThreads *depman*) 0) (GetNumThreads *depman*) 1))))
(setf iengine/stop-workers (lambda () (StopWorkers *depman*)))
(setf iengine/set-num-threads (lambda (n) (SetNumThreads *depman* n)))
(setf iengine/wait-up-to-date (lambda (timeout) (WaitUpToDate *depman* timeout)))
(setf iengine/unload (lambda () (Unload *depman*)))

; Options of the runtime (strict_comparisons, ..., restricted_mode) the core sets in the dependency
; manager's runtime options, which each thread that translates, compiles or evaluates copies when
; it starts. The other options are kept here.
(setf iengine/set-option
  (lambda (name value)
    (if (SetOption *core* (GetRuntimeOptions *depman*) name value) nil (set_hash *options* name value))))
(setf iengine/set-options
  (lambda (options)
    (mapenum (lambda (o) (iengine/set-option (car o) (car (cdr o)))) options)))
(setf iengine/get-option
  (lambda (name)
    (if (contains_hash *options* name)
        (get_hash *options* name)
        (ignore-errors (GetOption *core* (GetRuntimeOptions *depman*) name)))))

; An echo: a NOTIFY for region h with the client's cookie n.
(setf iengine/request-echo
  (lambda (h n) (if front12.*notify* (Invoke front12.*notify* h Engine.NodeStatus.NOTIFY n 0 0) nil)))

(setf iengine/load-mpl-file-rec (lambda (path) (signal "bad_import" path)))
(setf iengine/get-mpl-module-name (lambda (path) (signal "bad_import" path)))

(setf iengine/get-defined
  (lambda (h) ((lambda (ce) (if ce (GetDefined *depman* ce) (empty-list))) (ce-of h))))
(setf iengine/get-dependencies
  (lambda (h) ((lambda (ce) (if ce (GetDependencies *depman* ce) (empty-list))) (ce-of h))))
(setf iengine/get-dependents (lambda (name h) (empty-list)))
(setf iengine/get-definition
  (lambda (name h)
    ((lambda (ce) (if ce ((lambda (d) (if (_gt d 0) (GetFrontNode *nodes* d) 0)) (GetDefinition *depman* name ce)) 0))
     (ce-of h))))

(setf iengine/recalculate-all
  (lambda () (mapenum (lambda (h) (iengine/calculate-now h)) (iengine/get-top-nodes))))
(setf iengine/calculate-now
  (lambda (h) (for-ce-nodes h (lambda (ce) (UnLock *depman* ce)))))

(setf iengine-unstable/get-node-type (lambda (h) 0))

; ---- ibuiltin: variables the host sets by name

; The host's variables (mc_ORIGIN, mc_TOL, ...) go to the core, whose evaluation reads them, under
; that name or without "mc_" (ORIGIN); the regions whose computation used one compute again.
(setf recompute-users
  (lambda (name)
    (mapenum (lambda (h)
               (for-ce-nodes h
                 (lambda (ce)
                   (if (some (lambda (n) (Contains (GetDependencies *depman* ce) (strcat "type " n "{}")))
                             (list name (if (StartsWith name "mc_") (Substring name 3) name)))
                       (progn (LockInvalid *depman* ce) (UnLock *depman* ce))
                       nil))))
             (get_Keys *requests*))))

(setf ibuiltin/get-variable (lambda (name) (get_hash *variables* name)))
(setf ibuiltin/set-variable
  (lambda (name value) (progn (set_hash *variables* name value) (SetVariable *core* name value) (recompute-users name))))
(setf ibuiltin/unset-variable
  (lambda (name) (progn (remove_hash *variables* name) (SetVariable *core* name nil) (recompute-users name))))
(setf ibuiltin/get-builtins
  (lambda () ((lambda (l) (progn (mapenum (lambda (k) (Add l k)) (get_Keys *variables*)) l)) (empty-list))))
